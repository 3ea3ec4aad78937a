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
    }
}
