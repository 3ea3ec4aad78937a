/*
 * Provides shared static string labels for design BOM data, manufacturing BOM data, manufacturing
 * BOM data before splitting, and the validation log.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public class LogType
    {
        public LogType()
        {

        }
        public static string DesignBomData = "设计Bom";
        public static string ManufacturingBomData = "制造Bom";
        public static string BeforeSplitManufacturingBomData = "分箱前制造Bom";
        public static string PackageLog = "校验日志";
    }
}
