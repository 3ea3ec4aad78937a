/*
 * ParentPathEntity holds a parent's PartNo, MfgNo, EnterNo, FmNo and OrderId, with DrawingTypeCode
 * stored as a plain int rather than the enum. EdsDbPropertyOrg pairs PropId and PropType with
 * DbColName and PropName.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public class ParentPathEntity
    {
        public string PartNo { get; set; }
        public int DrawingTypeCode { get; set; }
        public string MfgNo { get; set; }
        public string EnterNo { get; set; }
        public string FmNo { get; set; }
        public int OrderId { get; set; }
    }

    public class EdsDbPropertyOrg
    {
        public int PropId { get; set; }
        public int PropType { get; set; }
        public string DbColName { get; set; }
        public string PropName { get; set; }
    }
}
