/*
 * Row and grouping types with no behaviour. FMPackageSplit is one row that keeps AutoID and
 * SerialNumber as ints and every other field, including counts, as a string. PackageComplexEntity
 * ties one PrimaryPart row to further rows in AppendParts, which starts as an empty list, and adds
 * a PartNo, an OrderType and a PackageSplitByPart flag.
 */
using System.Collections.Generic;

namespace Jalnovik.EDS.ConvertToPackage
{
    public class FMPackageSplit
    {
        public int AutoID { get; set; }
        public int SerialNumber { get; set; }
        public string ChildDrawingNO { get; set; }
        public string ChildPartNo { get; set; }
        public string DrawingNo { get; set; }
        public string Description { get; set; }
        public string TotalRange { get; set; }
        public string Volumescale { get; set; }
        public string PackBox { get; set; }
        public string MainPart { get; set; }
        public string ToPackNo { get; set; }
        public string ToCount { get; set; }
        public string Remark { get; set; }
        public string OrderType { get; set; }
    }
    public class PackageComplexEntity
    {
        public string PartNo { get; set; }
        public FMPackageSplit PrimaryPart { get; set; }
        public bool PackageSplitByPart { get; set; }
        public string OrderType { get; set; }
        public List<FMPackageSplit> AppendParts = new List<FMPackageSplit>();
    }
}
