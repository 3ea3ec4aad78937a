namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 错误类型
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// A号件两次，组合件PackagePart、ODS
        /// </summary>
        A_TWOBYAE = 1,
        /// <summary>
        /// EC号件两次，组合件PackagePart、ODS
        /// </summary>
        E_TWOBYAE = 2,
        /// <summary>
        /// A号件两次，组合件成分表
        /// </summary>
        A_TWOBYFM = 4,
        /// <summary>
        /// EC号件两次，组合件成分表
        /// </summary>
        E_TWOBYFM = 8,
        /// <summary>
        /// 部件存在多个FM
        /// </summary>
        FM_HASTWO = 16,
        /// <summary>
        /// 部件不存在FM
        /// </summary>
        FM_HASNONE = 32,
        /// <summary>
        /// FM或PackagePart有两次父件号相同
        /// </summary>
        FM_TWOBYAE = 64,
        /// <summary>
        /// FM或PackagePart有两次编号相同
        /// </summary>
        FM_TWOBYNUMBER = 128,       
        /// <summary>
        /// A号件两次，组合件PBODS的子件
        /// </summary>
        A_INTWOLOOP = 256,
        /// <summary>
        /// EC号件两次，组合件PBODS的子件
        /// </summary>
        E_INTWOLOOP = 512,
        /// <summary>
        /// FM下存在零部件未设置PBODS
        /// </summary>
        FM_HASCHILDNOTPBODS = 1024,

        /// <summary>
        /// 设计Bom比主Bom数量少
        /// </summary>
        Part_Quantity = 2048,

        /// <summary>
        /// 不存在工艺Bom
        /// </summary>
        Part_NotExistMBom = 4096,

        /// <summary>
        /// 不存在设计Bom
        /// </summary>
        Part_NotExistDesignBom = 8192
    }
}
