/*
 * Tests FM box splitting two ways: through ToBomEntities with splitting on, and through
 * MakePackageSplit on a hand-built FM node, whose result is flattened to "F3000 Qty" strings with
 * box contents in parentheses. FMPackageSplit rules name the child parts, the boxes, and a
 * Volumescale telling how the quantity is shared. In these cases, parts that no rule takes stay as
 * loose rows of the FM.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Jalnovik.EDS.ConvertToPackage.Tests
{
    public class PackageSplitTests
    {
        [Fact]
        public void ToBomEntities_SplitsAnFmIntoBoxesAndPutsTheRestIntoTheOverflowBox()
        {
            DesignBom bom = new DesignBom();
            BomJoinPartBase product = bom.Add(null, "PRODUCT", "1");
            bom.Add(product, "BOLT", "10", "FM1");
            // OVER is a PBODS row of FM1 and the rule's ToPackNo. With boxes of 4, B1 and B2 fill,
            // and the 2 bolts left go into OVER instead of B3.
            bom.Add(product, "OVER", "1", "FM1").DrawingTypeCode = (int)DrawingTypeCode.PBODS;
            BomChange change = bom.Change();
            change.MakeBomChanges();
            FMPackageSplit rule = new FMPackageSplit { DrawingNo = "FM1", ChildPartNo = "BOLT", PackBox = "B1,B2,B3", Volumescale = "4", ToPackNo = "OVER", ToCount = "2" };

            BomJoinPartBase fm = DesignBom.Child(change.ToBomEntities(true, new List<FMPackageSplit> { rule }), "FM1");

            Assert.Equal(new[] { "B1 1", "B2 1", "OVER 1" }, DesignBom.Children(fm).OrderBy(p => p));
            Assert.All(fm.ChildParts, p => Assert.Equal((int)DrawingTypeCode.PBODS, p.DrawingTypeCode));
            Assert.Equal(new[] { "BOLT 4" }, DesignBom.Children(DesignBom.Child(fm, "B1")));
            Assert.Equal(new[] { "BOLT 4" }, DesignBom.Children(DesignBom.Child(fm, "B2")));
            Assert.Equal(new[] { "BOLT 2" }, DesignBom.Children(DesignBom.Child(fm, "OVER")));
            Assert.Empty(change.VerifyQuantityResult);

            bom = new DesignBom();
            product = bom.Add(null, "PRODUCT", "1");
            bom.Add(product, "BOLT", "6", "FM1");
            bom.Add(product, "NUT", "6", "FM1");
            bom.Add(product, "OVER", "1", "FM1").DrawingTypeCode = (int)DrawingTypeCode.PBODS;
            change = bom.Change();
            change.MakeBomChanges();
            // One box takes 4 bolts; the 2 bolts left and all 6 nuts go into OVER.
            rule = new FMPackageSplit { DrawingNo = "FM1", ChildPartNo = "BOLT,NUT", PackBox = "B1", Volumescale = "4", ToPackNo = "OVER", ToCount = "1" };

            fm = DesignBom.Child(change.ToBomEntities(true, new List<FMPackageSplit> { rule }), "FM1");

            Assert.Equal(new[] { "BOLT 4" }, DesignBom.Children(DesignBom.Child(fm, "B1")));
            Assert.Equal(new[] { "BOLT 2", "NUT 6" }, DesignBom.Children(DesignBom.Child(fm, "OVER")));
            Assert.Empty(change.VerifyQuantityResult);
        }

        private static string[] Split(params FMPackageSplit[] rules)
        {
            return Split(new[] { "BOLT 10", "NUT 12" }, rules);
        }

        /// <summary>
        /// Splits an FM whose children are given as "F3000 Qty"; rows of one part share a BomID.
        /// </summary>
        private static string[] Split(string[] children, params FMPackageSplit[] rules)
        {
            // Rows of the same part keep the first BomID, since TryAdd ignores a repeated key.
            BomJoinPartBase fm = new BomJoinPartBase { F3000 = "FM1", ChildRootGuid = Guid.NewGuid() };
            Dictionary<string, Guid> bomIds = new Dictionary<string, Guid>();
            foreach (string[] child in children.Select(p => p.Split(' ')))
            {
                bomIds.TryAdd(child[0], Guid.NewGuid());
                fm.ChildParts.Add(new BomJoinPartBase { F3000 = child[0], F3001 = "D-" + child[0], Qty = child[1], BomID = bomIds[child[0]] });
            }
            // The BomChange has no rows; MakePackageSplit works on the FM node and the rules
            // passed in.
            BomJoinPartBase result = new BomChange(Guid.NewGuid(), new List<BomJoinPartBase>(), "P").MakePackageSplit(rules, fm, new List<EdsDbPropertyOrg>());
            // Quantities are rounded to 3 places, so an equal third of 10 reads 3.333.
            return result.ChildParts.Select(p => p.F3000 + " " + Math.Round(double.Parse(p.Qty), 3)
                + string.Concat(p.ChildParts.Select(c => "(" + c.F3000 + " " + Math.Round(double.Parse(c.Qty), 3) + ")"))).ToArray();
        }

        private static string[] SplitBolt(string volumescale, string packBox = "B1,B2,B3", string totalRange = null)
        {
            return Split(new FMPackageSplit { ChildPartNo = "BOLT", PackBox = packBox, Volumescale = volumescale, TotalRange = totalRange });
        }

        [Fact]
        public void MakePackageSplit_SharesTheQuantityOutAsTheVolumescaleSays()
        {
            // Volumescale on 10 bolts over three boxes: ALL puts everything in the first box; DEU
            // gives 4,3,3 with the remainder at the front; DED gives 3,3,4 with it at the back; DE
            // gives exact thirds; and a number is the box capacity, giving 4,4,2. With one box of
            // 4, the 6 left stay as a loose BOLT row.
            Assert.Equal(new[] { "B1 1(BOLT 10)", "NUT 12" }, SplitBolt("ALL"));
            Assert.Equal(new[] { "B1 1(BOLT 4)", "B2 1(BOLT 3)", "B3 1(BOLT 3)", "NUT 12" }, SplitBolt("DEU"));
            Assert.Equal(new[] { "B1 1(BOLT 3)", "B2 1(BOLT 3)", "B3 1(BOLT 4)", "NUT 12" }, SplitBolt("DED"));
            Assert.Equal(new[] { "B1 1(BOLT 3.333)", "B2 1(BOLT 3.333)", "B3 1(BOLT 3.333)", "NUT 12" }, SplitBolt("DE"));
            Assert.Equal(new[] { "B1 1(BOLT 4)", "B2 1(BOLT 4)", "B3 1(BOLT 2)", "NUT 12" }, SplitBolt("4"));
            Assert.Equal(new[] { "B1 1(BOLT 4)", "BOLT 6", "NUT 12" }, SplitBolt("4", "B1"));
        }

        [Fact]
        public void MakePackageSplit_CountsMainPartRowsInBoxesOfTheirVolumescale()
        {
            FMPackageSplit bolts = new FMPackageSplit { ChildPartNo = "BOLT", PackBox = "B1,B2", Volumescale = "DEU" };
            FMPackageSplit nuts = new FMPackageSplit { ChildPartNo = "NUT", MainPart = "BOLT", Volumescale = "5" };

            // NUT follows its MainPart BOLT: the bolts come out 7 and 3, and all 12 nuts join the
            // bolts in B2.
            Assert.Equal(new[] { "B1 1(BOLT 7)", "B2 1(BOLT 3)(NUT 12)" }, Split(nuts, bolts));
        }

        [Fact]
        public async Task MakePackageSplit_PlacesEachRowOfAMainPartThatSharesItsBomLine()
        {
            FMPackageSplit bolts = new FMPackageSplit { ChildPartNo = "BOLT", PackBox = "B1,B2,B3,B4,B5,B6,B7,B8", Volumescale = "4" };
            FMPackageSplit nuts = new FMPackageSplit { ChildPartNo = "NUT", MainPart = "BOLT", Volumescale = "1" };
            // Two NUT rows share one BomID. The split runs on a task with a 30-second limit, so
            // the test fails instead of hanging if the split never returns.
            Task<string[]> split = Task.Run(() => Split(new[] { "BOLT 8", "NUT 12", "NUT 12" }, nuts, bolts));

            Assert.Same(split, await Task.WhenAny(split, Task.Delay(TimeSpan.FromSeconds(30))));
            // With 4 bolts per box, B1 and B2 fill, and the 24 nuts take four per box in B3 to B8.
            Assert.Equal(new[] { "B1 1(BOLT 4)", "B2 1(BOLT 4)", "B3 1(NUT 4)", "B4 1(NUT 4)", "B5 1(NUT 4)", "B6 1(NUT 4)", "B7 1(NUT 4)", "B8 1(NUT 4)" }, await split);
        }

        [Fact]
        public void MakePackageSplit_SortsThePartsByTheTailOfTheOrderProperty()
        {
            // The descending order by the tail of F3000 puts NUT before BOLT in the box.
            Assert.Equal(new[] { "B1 1(NUT 12)(BOLT 10)" }, Split(new FMPackageSplit { ChildPartNo = "BOLT,NUT", PackBox = "B1", Volumescale = "ALL", OrderType = "F3000:5, DESC" }));
        }

        [Fact]
        public void MakePackageSplit_AppliesARuleOnlyInsideItsTotalRange()
        {
            // TotalRange is an interval on the part's total of 10: brackets include an end,
            // parentheses exclude it, and $ leaves the top open. Outside the range the rule is
            // skipped.
            Assert.Equal(new[] { "B1 1(BOLT 10)", "NUT 12" }, SplitBolt("ALL", "B1", "[10,11)"));
            Assert.Equal(new[] { "BOLT 10", "NUT 12" }, SplitBolt("ALL", "B1", "[1,10)"));
            Assert.Equal(new[] { "B1 1(BOLT 10)", "NUT 12" }, SplitBolt("ALL", "B1", "(0,$]"));
            Assert.Equal(new[] { "BOLT 10", "NUT 12" }, SplitBolt("ALL", "B1", "(10,$]"));
            Assert.Equal(new[] { "B1 1(BOLT 10)", "NUT 12" }, SplitBolt("ALL", "B1", "[1,10]"));
        }

        [Fact]
        public void SplitTrial_ReadsTheBomAndRulesFromTextFilesAndWritesTheResult()
        {
            // These are fixed paths on drive E, so the folder must exist for this test to run.
            const string rulesFile = @"E:\分箱测试数据\分箱规则.txt";
            const string resultFile = @"E:\分箱测试数据\测试结果.txt";
            BomChange change = new BomChange(Guid.NewGuid(), new List<BomJoinPartBase>(), "P");
            BomJoinPartBase fm = new BomJoinPartBase();
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("P\tFM1\t700\tFM1\t1\nFM1\tBOLT\t150\tD-BOLT\t10\n"))))
            {
                // MakeTestData reads the tab-separated BOM lines into fm.
                change.MakeTestData(reader, fm, 1);
            }
            // One rule for drawing D-BOLT shares it DEU over B1 and B2; MakePackageTestData then
            // reads the rule from this file.
            File.WriteAllText(rulesFile, "D-BOLT\t\tDEU\tB1,B2\t\t\t\n");
            File.Delete(resultFile);

            change.SaveTestData(change.MakePackageSplit(change.MakePackageTestData(), fm, new List<EdsDbPropertyOrg>()));

            // The 10 bolts come out as 5 in each box.
            Assert.Equal(new[] { "FM1\t1\tP", "B1\t1\tB1", "BOLT\t5\tB1", "B2\t1\tB2", "BOLT\t5\tB2" }, File.ReadAllLines(resultFile));
            File.Delete(rulesFile);
            File.Delete(resultFile);
        }
    }
}
