namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 零部件标准性枚举
    /// </summary>
    public enum PartUnStandardType
    {
        /// <summary>
        /// 当前没有设置值
        /// </summary>
        UNSTANDARD_UNKNOWN =0,
        /// <summary>
        /// 参数值超限(设置)
        /// </summary>
        UNSTANDARD_CHECKLIMITATION = -100,
        /// <summary>
        /// 输入参数不足
        /// </summary>
        UNSTANDARD_INPUTPARAM = -200,
        /// <summary>
        /// 子件不合格
        /// </summary>
        UNSTANDARD_CHILD = -300,
        /// <summary>
        /// 存储后用的编码规则没有找到对应的编码或是和编码不一致
        /// </summary>
        UNSTANDARD_PARTNO_NOMATCH = -400,
        /// <summary>
        /// 无对应的态定义
        /// </summary>
        SOVIRTUALPARTNOFOUND = -500,
        /// <summary>
        /// 输入参数不足(计算过程中发现的此逻辑)
        /// </summary>
        MATERIALNOFOUND = -600,
        /// <summary>
        /// 使用不标准参数的零部件
        /// </summary>
        USE_UNSTANDARD_PARAMTER = -700,
        /// <summary>
        /// 相同出图编码输出参数不相同
        /// </summary>
        SAMEPNBUTOUTPARADIFFERENT = -800,
        /// <summary>
        ///  Lib类存在但资源文件中指定的Dll不存在,查找或引用失败
        /// </summary>
        DLLFILE_AND_PART_NOFOUND = 5800,
        /// <summary>
        /// 计算时与原对应编码的值出入太大
        /// </summary>
        DIFFERENTLIST = 6500,
        /// <summary>
        /// 计算时工艺件与原对应编码的值出入太大
        /// </summary>
        DIFFERENTMP = 6600
    }
}
