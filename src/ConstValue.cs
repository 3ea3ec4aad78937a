using System.Collections.Generic;
namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 常量信息
    /// </summary>
    public class ConstValue
    {
        /// <summary>
        /// 空值
        /// </summary>
        public const string EmptyValue = "NA";
        /// <summary>
        /// 非标识符
        /// </summary>
        public const string UnstandardChar = "$";
        /// <summary>
        /// 组状态默认名
        /// </summary>
        public const string GroupString = "Group.xml";
        /// <summary>
        /// 流程状态默认名
        /// </summary>
        public const string FlowString = "Flow.xml";
        /// <summary>
        /// 剩余件
        /// </summary>
        public const string OtherPartNo = "Other";
        /// <summary>
        /// 箱子的标识
        /// </summary>
        public const string PackageIdentifier = "@0";
        /// <summary>
        /// 虚拟件标识
        /// </summary>
        public const int VirtualPartCreatType = 5;
        /// <summary>
        /// 数据替换用字符
        /// </summary>
        public const string VirtualPartMPCode = "I";
        /// <summary>
        /// 不是同一类型的字段
        /// </summary>
        public static Dictionary<string, string> NotTheSamePart
        {
            // Builds a new dictionary on every get, so changes to it are never kept.
            get
            {
                return new Dictionary<string, string>()
                {
                    {"UnStandardReason", "UnStandardReasonPart"}
                };
            }
        }
        /// <summary>
        /// (
        /// </summary>
        public const char LEFTBRACKET = '(';
        /// <summary>
        /// )
        /// </summary>
        public const char RIGHTBRACKET = ')';
        /// <summary>
        /// ,
        /// </summary>
        public const char COMMA = ',';
        /// <summary>
        /// 不用转换类型
        /// </summary>
        public static string[] NotChangeProperty = new string[] { "EntityKey", "EntityState" };
    }
    /// <summary>
    /// 包装规格拆分字符串
    /// </summary>
    public class PackageSplitString
    {
        /// <summary>
        /// DE+E
        /// </summary>
        public const string DEU = "DEU";
        /// <summary>
        /// DE
        /// </summary>
        public const string DED = "DED";
        /// <summary>
        /// DE
        /// </summary>
        public const string DE = "DE";
        /// <summary>
        /// E
        /// </summary>
        public const string E = "E";
        /// <summary>
        /// ALL
        /// </summary>
        public const string ALL = "ALL";
    }
}
