namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 失败的类型，表示是公式审计失败还是BOM转换失败
    /// </summary>
    public enum FailTypeFlag
    {
        /// <summary>
        /// 失败类型，失败在BOM转换阶段
        /// </summary>
        BomChangeFail = 1,

        /// <summary>
        /// 失败类型，失败在公式预处理阶段，公式运算需要的数据无法得到
        /// 比如零部件特性数据没有值，如FL、PL的值为0
        /// </summary>
        CalFail = 2,
        /// <summary>
        /// 成功
        /// </summary>
        None = 0,
    }
}
