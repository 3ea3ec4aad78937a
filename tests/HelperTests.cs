/*
 * Unit tests for the helpers around the converter: building a BomJoinPartBase from database-shaped
 * records, the UnStandardReasons list and its XML form, localized text lookup, BusinessCommon's
 * parsing of package notation, and CommonMethod's guid and copy helpers. The records declared
 * first give the constructor its columns. BomJoinPartBase reads whichever records it is given,
 * preferring some sources over others, as the first test shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velririx.EDS.ExcelAddIn.LanguagePackage;
using Xunit;

namespace Jalnovik.EDS.ConvertToPackage.Tests
{
    public record BomRecord(Guid BomRootOrgGuid, string F3000, string F3001, string F3003, string F3006, string F3007, string F3008, int? F3012,
        string F3100, string F3101, string F3102, string F3108, string F3200, Guid? AutoID, Guid? ChildPartGuid, int? OrderId, string ParentNumber, string Qty);

    /// <summary>
    /// Adds the loop-only columns; its constructor copies every positional value of the BomRecord
    /// through the record's copy constructor.
    /// </summary>
    public record LoopBomRecord : BomRecord
    {
        public LoopBomRecord(BomRecord bom) : base(bom)
        {
        }

        public string F3014 { get; init; }
        public string F3120 { get; init; }
        public string F2052 { get; init; }
    }

    public record PartRecord(string F2120, string F2125, string F2019, int? F2012, string F2052);

    public record PartSecRecord(Guid? PartGuid, string F2052);

    public record DrawingRecord(int? DrawingTypeCode, string F1003);

    public class HelperTests
    {
        /// <summary>
        /// Fixed values for every column except the child part guid, so tests can vary where
        /// PartGuid comes from.
        /// </summary>
        private static BomRecord Record(Guid? childPartGuid)
        {
            return new BomRecord(Guid.Empty, "BOLT", "D-BOLT", "M8", "A1", "FM1", "E1", 1, "@(3)", "MP", "X", "108", "200", Guid.NewGuid(), childPartGuid, 7, "ASM", "10");
        }

        [Fact]
        public void BomJoinPartBase_TakesItsFieldsFromTheDatabaseRecords()
        {
            Guid partGuid = Guid.NewGuid();
            BomRecord bom = Record(Guid.NewGuid());

            // From the full set, F3000 and F2000 both take the BOM's part number. F2052 and
            // PartGuid come from the PartSecRecord, BomID from AutoID, and DrawingTypeCode and Uom
            // from the DrawingRecord, while F3121 stays null.
            BomJoinPartBase loopLine = new BomJoinPartBase(new LoopBomRecord(bom) { F3014 = "L(1)", F3120 = "WS1", F2052 = "bom" },
                new PartRecord("2120", "2125", "2019", 5, "part"), new PartSecRecord(partGuid, "sec"), null, new DrawingRecord(150, "PC"));
            // Without a PartSecRecord, PartGuid falls back to the BOM record's ChildPartGuid and
            // F2052 to the PartRecord. A null drawing type reads as 0, and the loop columns stay
            // null.
            BomJoinPartBase line = new BomJoinPartBase(bom, new PartRecord("2120", "2125", "2019", 5, "part"), null, null, new DrawingRecord(null, "PC"));

            Assert.Equal(new object[] { "BOLT", "BOLT", "D-BOLT", "FM1", "E1", 1, "@(3)", "200", bom.AutoID, 7, "ASM", "10", 150, "PC", "L(1)", "WS1", null, "2125", 5, "sec", partGuid },
                new object[] { loopLine.F3000, loopLine.F2000, loopLine.F3001, loopLine.F3007, loopLine.F3008, loopLine.F3012, loopLine.F3100, loopLine.F3200, loopLine.BomID,
                    loopLine.OrderId, loopLine.ParentNumber, loopLine.Qty, loopLine.DrawingTypeCode, loopLine.Uom, loopLine.F3014, loopLine.F3120, loopLine.F3121,
                    loopLine.F2125, loopLine.F2012, loopLine.F2052, loopLine.PartGuid });
            Assert.Equal(new object[] { null, null, "part", 0, bom.ChildPartGuid }, new object[] { line.F3014, line.F3120, line.F2052, line.DrawingTypeCode, line.PartGuid });
            // Each instance gets its own ID.
            Assert.NotEqual(loopLine.ID, line.ID);
        }

        [Fact]
        public void BomJoinPartBase_MakesANonStandardPartGuidWhenTheRecordsHaveNone()
        {
            // With every guid source null, a new non-empty guid is made and the line is marked
            // unstandard.
            BomJoinPartBase line = new BomJoinPartBase(Record(null), null, new PartSecRecord(null, null), null, new DrawingRecord(150, "PC"));

            Assert.NotEqual(Guid.Empty, line.PartGuid);
            Assert.True(line.IsBomUnStandard);
        }

        [Fact]
        public void UnStandardReasons_AddMergeAndGoToXmlAndBack()
        {
            UnStandardReasons reasons = new UnStandardReasons();
            // Empty and null arguments are dropped, so this reason keeps only P1.
            reasons.Add("G", 5800, "P1", "", null);
            UnStandardReasons other = new UnStandardReasons();
            other.Add("X", -300);
            // Merge renames the merged reasons in place: other's own entry reads M afterwards.
            reasons.Merge("M", other);
            reasons.SetReasonArgs(-300, "C1");

            // For this pair of types, GetUnStandardReson adds one reason with value 6600 and
            // argument P2 to the XML.
            string xml = BomChange.GetUnStandardReson(reasons.GetXMLString(), "P2", new List<PartUnStandardType> { PartUnStandardType.DIFFERENTMP, PartUnStandardType.SAMEPNBUTOUTPARADIFFERENT });
            UnStandardReasons back = UnStandardReasons.CoverXmlTorReasons(xml);

            Assert.Equal(new[] { "G 5800 P1", "M -300 C1", "MFGAssemblyNoConditionMP 6600 P2" }, back.Select(r => r.Name + " " + r.Value + " " + string.Join(",", r.Args)));
            Assert.True(back.HasReason(-300));
            Assert.Equal("M", other[0].Name);
        }

        [Fact]
        public void CoverXmlTorReasons_ReadsNoReasonsFromAnEmptyStringOrAnotherRoot()
        {
            // An empty string, or XML under a root other than the one GetXMLString writes, yields
            // no reasons.
            Assert.Empty(UnStandardReasons.CoverXmlTorReasons(string.Empty));
            Assert.Empty(UnStandardReasons.CoverXmlTorReasons("<Reasons><UnStandardReason Name=\"G\" Value=\"1\"><Args /></UnStandardReason></Reasons>"));
        }

        [Fact]
        public void GetString_HasATextForEveryKeyTheCodeAsksFor()
        {
            string[] keys =
            {
                "PartNo", "EntityBase_AssemblyDNo", "EntityBase_DifferentAssemblyParts", "EntityBase_DifferentFM", "EntityBase_ParentPartNo",
                "EntityBase_TagAssemblyDNo", "EntityBase_PackageNoasParentPartNo", "EntityBase_ExsitManyPackageNo", "EntityBase_NotExsitPackageNo",
                "EntityBase_AsPackageNo", "EntityBase_3DLoopPackageDone", "EntityBase_ExsitNotSetPartNo", "BomChange_ErrorQuantityMessage",
                "BomChange_NotExistDesignBom", "BomChange_NotExistMBom", "BomChange_Before3DMerge", "BomChange_BeforePackageSplit",
                "BomChange_DataBom", "BomChange_OtherBoxNotExsitChildPart"
            };

            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(LanguageHelper_ConvertToPackage.GetString(key)), key));
            // The en-US lookup of PartNo returns the same text as the default language.
            Assert.Equal("件号：", LanguageHelper_ConvertToPackage.GetStringFromLanguage("PartNo", "en-US"));
            Assert.Equal("zh-CN", LanguageHelper_ConvertToPackage.CurrentConfigLanguage);
            Assert.True(LanguageHelper_ConvertToPackage.IsSupportConfigLanguage);
            try
            {
                // Setting en-US makes IsSupportConfigLanguage false, and an empty setting falls
                // back to the default text; setting null in finally restores the configured
                // language.
                LanguageHelper_ConvertToPackage.ConfigLanguage = "en-US";
                Assert.False(LanguageHelper_ConvertToPackage.IsSupportConfigLanguage);
                LanguageHelper_ConvertToPackage.ConfigLanguage = string.Empty;
                Assert.Equal("件号：", LanguageHelper_ConvertToPackage.GetString("PartNo"));
            }
            finally
            {
                LanguageHelper_ConvertToPackage.ConfigLanguage = null;
            }
        }

        [Fact]
        public void BusinessCommon_ReadsThePackageNotation()
        {
            string name;
            string suffix;

            // GetNQty reads the number in parentheses and gives 1 when there is none.
            // GetPBODSAndQty splits at commas, mapping a parenthesized number to a double, other
            // parenthesized text to a string, and a bare name to an empty string.
            Assert.Equal(new[] { 3, 12, 1 }, new[] { BusinessCommon.GetNQty("@(3)"), BusinessCommon.GetNQty("PP(12)"), BusinessCommon.GetNQty("PPV") });
            Assert.Equal(new Dictionary<string, object> { { "A", "" }, { "B", 3.0 }, { "C", "E" } }, BusinessCommon.GetPBODSAndQty("A,B(3),C(E)"));
            // TryGet3DLoopName_New fails on a name without parentheses, returning the whole name
            // and suffix 0; the older TryGet3DLoopName also accepts a text suffix.
            Assert.True(BomChange.TryGet3DLoopName_New("X(1)", out name, out suffix));
            Assert.Equal(new[] { "X", "1" }, new[] { name, suffix });
            Assert.False(BomChange.TryGet3DLoopName_New("X", out name, out suffix));
            Assert.Equal(new[] { "X", "0" }, new[] { name, suffix });
            Assert.True(BusinessCommon.TryGet3DLoopName("abcd(pipe)", out name, out suffix));
            Assert.Equal(new[] { "abcd", "pipe" }, new[] { name, suffix });
            // A non-numeric quantity reads as 1, and NA counts as empty.
            Assert.Equal(1, BusinessCommon.GetQty("x"));
            Assert.True(BusinessCommon.IsEmpty("NA"));
        }

        [Fact]
        public void GetPackageType_TellsTheKindsOfPackageIdentity()
        {
            // A count in parentheses gives Number whatever the FM. @5 is a PackagePart under an FM
            // but PPC when the FM is NA; PPV is its own kind; PP with a blank FM is None.
            Assert.Equal(PackageIdentityType.Number, BusinessCommon.GetPackageType("@(3)", "FM1"));
            Assert.Equal(PackageIdentityType.Number, BusinessCommon.GetPackageType("PP(12)", null));
            Assert.Equal(PackageIdentityType.PackagePart, BusinessCommon.GetPackageType("@5", "FM1"));
            Assert.Equal(PackageIdentityType.PPC, BusinessCommon.GetPackageType("@5", "NA"));
            Assert.Equal(PackageIdentityType.PPV, BusinessCommon.GetPackageType("PPV", null));
            Assert.Equal(PackageIdentityType.None, BusinessCommon.GetPackageType("PP", " "));
        }

        [Fact]
        public void CommonMethod_GivesPartIdentityCodesAndCopies()
        {
            List<BomJoinPartBase> children = new List<BomJoinPartBase> { new BomJoinPartBase { F3000 = "PIN", Qty = "4" } };
            List<EdsDbPropertyOrg> props = new List<EdsDbPropertyOrg> { new EdsDbPropertyOrg { PropId = 3000, DbColName = "F3000" } };
            // Computes a part guid for a part number and drawing type against the same child list
            // and property settings each time.
            Func<string, int, Guid> guid = (partNo, drawingType) => CommonMethod.GetPartGuid(new BomJoinPartBase { F3000 = partNo, DrawingTypeCode = drawingType },
                children, new[] { "3000", "qty" }, new[] { "3000" }, props);
            BomJoinPartBase target = new BomJoinPartBase { F3000 = "OLD", F3001 = "KEEP" };

            // EntityChange copies the source's set values over the target; F3001, which is null in
            // the source, keeps KEEP.
            CommonMethod.EntityChange(new BomJoinPartBase { F3000 = "NEW", Qty = "2" }, target);

            // For drawing type 600 the loop suffix does not change the guid; for 150 it does.
            Assert.Equal(guid("A1(1)", 600), guid("A1(2)", 600));
            Assert.NotEqual(guid("A1(1)", 150), guid("A1(2)", 150));
            // MakeStringAdd counts in letters: empty gives A, AZ rolls over to BA, and ZZ to AAA.
            // Growing past the length limit throws, as ZZ with limit 2 shows.
            Assert.Equal(new[] { "A", "B", "BA", "AAA" }, new[] { CommonMethod.MakeStringAdd("", 3), CommonMethod.MakeStringAdd("A", 3), CommonMethod.MakeStringAdd("AZ", 3), CommonMethod.MakeStringAdd("ZZ", 3) });
            Assert.Throws<Exception>(() => CommonMethod.MakeStringAdd("ZZ", 2));
            Assert.Equal(new[] { "NEW", "KEEP", "2" }, new[] { target.F3000, target.F3001, target.Qty });
            Assert.Equal("A;B", CommonMethod.MakeListToString(new List<string> { "A", "B" }, ';'));
        }
    }
}
