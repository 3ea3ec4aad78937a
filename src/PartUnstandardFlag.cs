namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 零部件标准性
    /// </summary>
    public enum PartUnstandardFlag
    {
        /// <summary>
        /// 不标准件
        /// </summary>
        NonStandard=0,
        /// <summary>
        /// 选型件
        /// </summary>
        Parameter=1,
        /// <summary>
        /// 通用件
        /// </summary>
        Standard=2
    }
}
