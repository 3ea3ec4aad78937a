/*
 * Checks BomChange end to end on small design BOMs built with DesignBom. Each test calls
 * MakeBomChanges, then ToBomEntities or ToBaseEntities, and compares the package tree as "F3000
 * Qty" strings, along with VerifyQuantityResult, ConvertErrors and ErrorInfos. The error and
 * quantity checks read state that the two conversion calls leave on the BomChange instance. Some
 * tests rewrite the program's appSettings, the static language setting or a log folder, so
 * parallel runs are turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalnovik.EDS.ConvertToPackage.Tests
{
    public class BomChangeTests
    {
        [Fact]
        public void MakeBomChanges_PutsPartsUnderTheirFmAndPathsWithoutFmUnderOther()
        {
            // The FM number sits only on ASM. ASM's quantity under FM1 is the product along its
            // path, 1 × 2 × 3 = 6, while SCREW keeps its own 4. SPARE has no FM on its path, so it
            // goes under Other and an error is recorded.
            DesignBom bom = new DesignBom();
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1");
            BomJoinPartBase mid = bom.Add(product, "MID", "2");
            BomJoinPartBase asm = bom.Add(mid, "ASM", "3", "FM1");
            bom.Add(asm, "SCREW", "4");
            bom.Add(product, "SPARE", "5");
            BomChange change = bom.Change();

            change.MakeBomChanges();
            BomJoinPartBase root = change.ToBomEntities(false, null);

            Assert.Equal(new[] { "FM1 1", "Other 1" }, DesignBom.Children(root));
            BomJoinPartBase fm = DesignBom.Child(root, "FM1");
            Assert.Equal(new[] { "ASM 6" }, DesignBom.Children(fm));
            Assert.Equal(new[] { "SCREW 4" }, DesignBom.Children(DesignBom.Child(fm, "ASM")));
            Assert.Equal(new[] { "SPARE 5" }, DesignBom.Children(DesignBom.Child(root, "Other")));
            Assert.Equal(new[] { "PRODUCT->SPARE：不存在FM包号。" }, change.ErrorInfos);

            // This row's BomRootGuid matches neither the root guid nor any row's ChildRootGuid, so
            // no row is reached and the package root has no children.
            DesignBom elsewhere = new DesignBom();
            elsewhere.Add(null, "BOLT", "1").BomRootGuid = Guid.NewGuid();
            BomChange empty = elsewhere.Change();
            empty.MakeBomChanges();
            Assert.Empty(empty.ToBomEntities(false, null).ChildParts);
        }

        [Fact]
        public void MakeBomChanges_KeepsPartsOfAnFmBelowTheFirstLevel()
        {
            // The FM numbers sit on second-level rows; the rows below each FM row stay under it
            // with their quantities unchanged.
            DesignBom bom = new DesignBom();
            BomJoinPartBase top = bom.Add(bom.Add(null, "PRODUCT", "1"), "TOP", "1");
            BomJoinPartBase asm1 = bom.Add(top, "ASM1", "1", "FM1");
            bom.Add(asm1, "BOLT", "10");
            bom.Add(asm1, "NUT", "3");
            bom.Add(bom.Add(top, "ASM2", "1", "FM2"), "PIN", "5");
            BomChange change = bom.Change();

            change.MakeBomChanges();
            BomJoinPartBase root = change.ToBomEntities(false, null);

            BomJoinPartBase fm1 = DesignBom.Child(root, "FM1");
            Assert.Equal(new[] { "BOLT 10", "NUT 3" }, DesignBom.Children(DesignBom.Child(fm1, "ASM1")));
            Assert.Equal(new[] { "PIN 5" }, DesignBom.Children(DesignBom.Child(DesignBom.Child(root, "FM2"), "ASM2")));
            // Matching design and manufacturing totals leave VerifyQuantityResult empty.
            Assert.Empty(change.VerifyQuantityResult);
        }

        [Fact]
        public void ToBaseEntities_ListsEachPartOnceLinkedToItsParent()
        {
            DesignBom bom = new DesignBom();
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1");
            BomJoinPartBase asm1 = bom.Add(product, "ASM1", "1", "FM1");
            bom.Add(asm1, "BOLT", "10");
            bom.Add(asm1, "NUT", "3");
            bom.Add(bom.Add(product, "ASM2", "1", "FM2"), "PIN", "5");
            BomChange change = bom.Change();
            change.MakeBomChanges();

            // ToBaseEntities flattens the tree: every node, FM nodes included, appears once, and
            // each non-root entry is linked to its parent the same way design rows are.
            var entities = change.ToBaseEntities();

            Assert.Equal(new[] { "ASM1", "ASM2", "BOLT", "FM1", "FM2", "NUT", "PIN", "PRODUCT" }, entities.Select(p => p.F3000).OrderBy(p => p));
            foreach (BomJoinPartBase part in entities.Skip(1))
            {
                // Single also proves that exactly one entity lists this part among its children.
                BomJoinPartBase parent = entities.Single(p => p.ChildParts.Contains(part));
                Assert.Equal(parent.ChildRootGuid, part.BomRootGuid);
                Assert.Equal(parent.F3000, part.ParentNumber);
            }
        }

        [Fact]
        public void MakeBomChanges_PutsPackagePartsAboveTheirParts()
        {
            DesignBom bom = new DesignBom();
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1");
            // NUT's F3006 A1 and BOLT's F3008 E1 each make a package part above the row. WASHER's
            // F3006 names AP, an A-type design row, so the AP package also takes AP's own child
            // SEAL.
            bom.Add(product, "NUT", "3", "FM1", "A1");
            bom.Add(product, "BOLT", "10", "FM1").F3008 = "E1";
            bom.Add(product, "WASHER", "4", "FM1", "AP");
            BomJoinPartBase purchased = bom.Add(null, "AP", "1");
            purchased.DrawingTypeCode = (int)DrawingTypeCode.A;
            bom.Add(purchased, "SEAL", "2");
            // The fourth argument maps a package number to its drawing number. Here only A1 gets
            // one, and E1's empty result leaves its F3001 equal to the number.
            BomChange change = new BomChange(bom.RootGuid, bom.Rows, "PRODUCT", x => x == "A1" ? "DWG-A1" : "", null, false)
            {
                BomGuidCreateProp = "F3000,Qty",
                PartGuidCreateProp = "F3000"
            };

            change.MakeBomChanges();
            BomJoinPartBase fm = DesignBom.Child(change.ToBomEntities(false, null), "FM1");

            Assert.Equal(new[] { "A1 1", "AP 1", "E1 1" }, DesignBom.Children(fm));
            BomJoinPartBase a1 = DesignBom.Child(fm, "A1");
            Assert.Equal((int)DrawingTypeCode.A, a1.DrawingTypeCode);
            Assert.Equal("DWG-A1", a1.F3001);
            Assert.Equal(new[] { "NUT 3" }, DesignBom.Children(a1));
            BomJoinPartBase e1 = DesignBom.Child(fm, "E1");
            Assert.Equal((int)DrawingTypeCode.E, e1.DrawingTypeCode);
            Assert.Equal("E1", e1.F3001);
            // The E package gets F3012 zero and is flagged DLLFILE_AND_PART_NOFOUND.
            Assert.Equal(0, e1.F3012);
            Assert.Contains(PartUnStandardType.DLLFILE_AND_PART_NOFOUND, e1.EdsTypeChanges);
            Assert.Equal(new[] { "SEAL 2", "WASHER 4" }, DesignBom.Children(DesignBom.Child(fm, "AP")).OrderBy(p => p));
            Assert.Empty(change.VerifyQuantityResult);
        }

        [Fact]
        public void MakeBomChanges_BuildsPurchasedPackagesFromAllTheirDesignRows()
        {
            DesignBom bom = new DesignBom();
            // WS1 is reached from CLIP's F3120 and matched to WSP through its F2125, so the WS1
            // package holds CLIP and WSP's child PIN. The AP package gathers AP's children and the
            // WASHER that names it.
            BomJoinPartBase ws = bom.Add(null, "WSP", "1");
            ws.DrawingTypeCode = (int)DrawingTypeCode.WS;
            ws.F2125 = "WS1";
            bom.Add(ws, "PIN", "2");
            BomJoinPartBase entry = bom.Add(null, "APE", "1");
            entry.DrawingTypeCode = (int)DrawingTypeCode.A;
            entry.F2125 = "AP";
            BomJoinPartBase ap = bom.Add(null, "AP", "1");
            ap.DrawingTypeCode = (int)DrawingTypeCode.A;
            bom.Add(ap, "SEAL", "2").F2125 = "S-2";
            bom.Add(ap, "RING", "3").F2125 = "R-3";
            bom.Add(null, "CLIP", "4", "FM1").F3120 = "WS1";
            bom.Add(null, "WASHER", "5", "FM1", "AP");
            BomChange change = bom.Change();

            change.MakeBomChanges();
            BomJoinPartBase fm = DesignBom.Child(change.ToBomEntities(false, null), "FM1");

            // Top-level rows without F3007 raise no FM_HASNONE error here.
            Assert.DoesNotContain(change.ConvertErrors, p => p.ErrorType == ErrorType.FM_HASNONE);
            Assert.Equal(new[] { "AP 1", "WS1 1" }, DesignBom.Children(fm).OrderBy(p => p));
            Assert.Equal(new[] { "RING 3", "SEAL 2", "WASHER 5" }, DesignBom.Children(DesignBom.Child(fm, "AP")).OrderBy(p => p));
            Assert.Equal(new[] { "CLIP 4", "PIN 2" }, DesignBom.Children(DesignBom.Child(fm, "WS1")).OrderBy(p => p));
        }

        [Fact]
        public void MakeBomChanges_WithPartPackingKeepsTheFirstItemUnderItsFm()
        {
            DesignBom bom = new DesignBom();
            BomJoinPartBase asm = bom.Add(null, "ASM1", "1", "FM1");
            asm.F3001 = "DWG-ASM1";
            bom.Add(asm, "BOLT", "5");
            BomChange change = bom.Change("ASM1");

            // With true and dtxh ASM1, the root takes ASM1's F3001 and the Part type, and FM1
            // still holds ASM1 with its BOLT.
            change.MakeBomChanges(true);
            BomJoinPartBase root = change.ToBomEntities(false, null);

            Assert.Equal("DWG-ASM1", root.F3001);
            Assert.Equal((int)DrawingTypeCode.Part, root.DrawingTypeCode);
            Assert.Equal(new[] { "ASM1 1" }, DesignBom.Children(DesignBom.Child(root, "FM1")));
            Assert.Equal(new[] { "BOLT 5" }, DesignBom.Children(DesignBom.Child(DesignBom.Child(root, "FM1"), "ASM1")));
        }

        [Fact]
        public void ToBomEntities_TellsDesignTotalsFromManufacturingTotals()
        {
            DesignBom bom = new DesignBom();
            bom.Add(bom.Add(null, "ASM", "2", "FM1"), "BOLT", "5");
            bom.Add(null, "LOOSE", "3");
            BomChange change = bom.Change();
            change.MakeBomChanges();

            // Each result maps a part number to its design total and manufacturing total. BOLT's
            // design total is 2 × 5 = 10 against 5; LOOSE has no FM and is missing from
            // manufacturing; the Other node exists only in manufacturing.
            change.ToBomEntities(false, null);

            Assert.Equal(new KeyValuePair<double, double>(10, 5), change.VerifyQuantityResult["BOLT"]);
            Assert.Equal(new KeyValuePair<double, double>(3, 0), change.VerifyQuantityResult["LOOSE"]);
            Assert.Equal(new KeyValuePair<double, double>(0, 1), change.VerifyQuantityResult["Other"]);
            Assert.Equal(ErrorType.Part_Quantity, change.ConvertErrors.Single(p => p.PartNo == "BOLT").ErrorType);
            Assert.Equal(ErrorType.Part_NotExistMBom, change.ConvertErrors.Single(p => p.PartNo == "LOOSE").ErrorType);
            Assert.Equal(ErrorType.Part_NotExistDesignBom, change.ConvertErrors.Single(p => p.PartNo == "Other").ErrorType);
        }

        /// <summary>
        /// Rewrites one key in the test program's own config file and refreshes the appSettings
        /// section so the running process reads the new value; a null value just deletes the key.
        /// </summary>
        private static void SetAppSetting(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            if (value != null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        [Fact]
        public void ErrorInfos_GivesEachTextOnceAndCollapsesTheSpecItems()
        {
            DesignBom bom = new DesignBom();
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1");
            bom.Add(bom.Add(product, "ASM", "2", "FM1"), "BOLT", "5");
            bom.Add(product, "SPARE", "1");
            // Two identical SPARE rows give one message, since ErrorInfos lists each text once.
            bom.Add(product, "SPARE", "1");
            bom.Add(null, "LOOSE", "3");
            BomChange change = bom.Change();
            change.MakeBomChanges();
            change.ToBomEntities(false, null);

            try
            {
                // Without SpecItems, the list holds the missing-FM texts in row order, followed by
                // one quantity text.
                Assert.Equal(new[] { "PRODUCT->SPARE：不存在FM包号。", "LOOSE：不存在FM包号。", "件号：LOOSE在制造Bom中不存在，数量：3/0。" }, change.ErrorInfos);
                // With SpecItems set, both missing-FM messages give way to one fixed text, and
                // OtherError then replaces that text.
                SetAppSetting("SpecItems", "32,x");
                Assert.Equal(new[] { "件号：LOOSE在制造Bom中不存在，数量：3/0。", "其他箱中不存在子件，请核对转换结果。" }, change.ErrorInfos);
                SetAppSetting("OtherError", "OTHER");
                Assert.Equal(new[] { "件号：LOOSE在制造Bom中不存在，数量：3/0。", "OTHER" }, change.ErrorInfos);
            }
            finally
            {
                // Both keys are deleted again so later tests read the defaults.
                SetAppSetting("SpecItems", null);
                SetAppSetting("OtherError", null);
            }
        }

        [Fact]
        public void ToBomEntities_MergesLoopPartsAndPackagesOfThe3DContent()
        {
            DesignBom bom = new DesignBom();
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1");
            // Two loop rows of LASM, told apart by F3014, merge into one line of 2 + 3 = 5. The
            // PIN rows under A1(1) and A1(2) merge into one A1(1) package of quantity 2.
            BomJoinPartBase firstLoop = bom.Add(product, "LASM", "2", "FM1");
            firstLoop.F3014 = "L(1)";
            bom.Add(firstLoop, "BOLT", "1");
            BomJoinPartBase secondLoop = bom.Add(product, "LASM", "3", "FM1");
            secondLoop.F3014 = "L(2)";
            bom.Add(secondLoop, "BOLT", "1");
            bom.Add(product, "PIN", "4", "FM1", "A1(1)");
            bom.Add(product, "PIN", "4", "FM1", "A1(2)");
            BomChange change = bom.Change();
            change.MakeBomChanges();

            BomJoinPartBase fm = DesignBom.Child(change.ToBomEntities(false, null), "FM1");

            Assert.Equal(new[] { "A1(1) 2", "LASM 5" }, DesignBom.Children(fm));
            Assert.Equal(new[] { "PIN 4" }, DesignBom.Children(DesignBom.Child(fm, "A1(1)")));
            Assert.Equal(new[] { "BOLT 1" }, DesignBom.Children(DesignBom.Child(fm, "LASM")));
            Assert.Empty(change.VerifyQuantityResult);
        }

        [Fact]
        public void MakeBomChanges_ReportsAPartUnderTwoFmsAndAnFmUnderAPackagedParent()
        {
            DesignBom bom = new DesignBom();
            // PRODUCT carries package number A9 while ASM below it opens FM1, which gives
            // FM_TWOBYAE. BOLT names FM2 inside FM1, which gives FM_HASTWO, and the errors come in
            // that order.
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1", null, "A9");
            bom.Add(bom.Add(product, "ASM", "1", "FM1"), "BOLT", "1", "FM2");
            BomChange change = bom.Change();

            change.MakeBomChanges();

            Assert.Equal(new[] { ErrorType.FM_TWOBYAE, ErrorType.FM_HASTWO }, change.ConvertErrors.Select(p => p.ErrorType));
            Assert.Equal(new[] { "件号：PRODUCT，父件：PRODUCT，已标记组合件号，包号不能以其作为父件。", "PRODUCT->ASM->BOLT(,FM2,)：存在多个FM包号。" }, change.ErrorInfos);
        }

        [Fact]
        public void ToBomEntities_WritesTheFourLogsBesideTheProgram()
        {
            DesignBom bom = new DesignBom();
            bom.Add(bom.Add(null, "PRODUCT", "1"), "BOLT", "10", "FM1");
            // dtxh names the log folder Temp\LOGTEST under the program's base directory; its old
            // files are deleted first so only this run's logs are counted.
            BomChange change = bom.Change("LOGTEST");
            string prefix = AppDomain.CurrentDomain.BaseDirectory + "Temp\\LOGTEST\\";
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Temp\\LOGTEST\\*"))
            {
                File.Delete(file);
            }

            change.MakeBomChanges();
            change.ToBomEntities(true, new List<FMPackageSplit>());

            string[] logs = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Temp\\LOGTEST\\*");
            // Each file name starts with its log kind and an underscore; the ordinal sort keeps
            // the expected order independent of culture.
            Assert.Equal(new[] { "分箱前制造Bom", "制造Bom", "校验日志", "设计Bom" }, logs.Select(p => p.Substring(prefix.Length).Split('_')[0]).OrderBy(p => p, StringComparer.Ordinal));
            // The design log's name holds the root guid, and the manufacturing log starts with a
            // title line followed by the dtxh as part number.
            Assert.Contains("件号：BOLT", File.ReadAllText(logs.Single(p => p.StartsWith(prefix + "设计Bom_" + bom.RootGuid + "_"))));
            Assert.StartsWith("制造Bom\r\n件号：LOGTEST", File.ReadAllText(logs.Single(p => p.StartsWith(prefix + "制造Bom_"))));
        }
    }
}
