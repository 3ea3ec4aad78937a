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
        }

        [Fact]
        public void MakeBomChanges_KeepsPartsOfAnFmBelowTheFirstLevel()
        {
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

            var entities = change.ToBaseEntities();

            Assert.Equal(new[] { "ASM1", "ASM2", "BOLT", "FM1", "FM2", "NUT", "PIN", "PRODUCT" }, entities.Select(p => p.F3000).OrderBy(p => p));
            foreach (BomJoinPartBase part in entities.Skip(1))
            {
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
            bom.Add(product, "NUT", "3", "FM1", "A1");
            bom.Add(product, "BOLT", "10", "FM1").F3008 = "E1";
            bom.Add(product, "WASHER", "4", "FM1", "AP");
            BomJoinPartBase purchased = bom.Add(null, "AP", "1");
            purchased.DrawingTypeCode = (int)DrawingTypeCode.A;
            bom.Add(purchased, "SEAL", "2");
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
            Assert.Equal(0, e1.F3012);
            Assert.Contains(PartUnStandardType.DLLFILE_AND_PART_NOFOUND, e1.EdsTypeChanges);
            Assert.Equal(new[] { "SEAL 2", "WASHER 4" }, DesignBom.Children(DesignBom.Child(fm, "AP")).OrderBy(p => p));
            Assert.Empty(change.VerifyQuantityResult);
        }
    }
}
