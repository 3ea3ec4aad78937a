/*
 * Plain holders for loop checking. A LoopEntity records a part number, a stored level, a current
 * BomJoinPartBase, the EdsBom paths passed through and the child parts collected. LoopEntities
 * groups entities under one loop name and keeps Loops and Results as separate lists. All list
 * fields start empty rather than null, so callers can add to them directly.
 */
using System.Collections.Generic;

namespace Jalnovik.EDS.ConvertToPackage
{
    public class LoopEntity
    {
        /// <summary>
        /// PartNo
        /// </summary>
        public string PartNo { get; set; }
        private int _level;
        /// <summary>
        /// 存储的层级
        /// </summary>
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// 当前环最后一个父件偏移位置
        /// </summary>
        public BomJoinPartBase CurrentPart { get; set; }
        /// <summary>
        /// 校验环经过的路径
        /// </summary>
        public List<EdsBom> Paths = new List<EdsBom>();
        /// <summary>
        /// 统计所有子件的信息
        /// </summary>
        public List<BomJoinPartBase> ChildParts = new List<BomJoinPartBase>();
    }

    public class LoopEntities
    {
        /// <summary>
        /// 环的名称
        /// </summary>
        public string LoopName { get; set; }
        /// <summary>
        /// 当前环的实体
        /// </summary>
        public List<LoopEntity> Loops = new List<LoopEntity>();
        public List<LoopEntity> Results = new List<LoopEntity>();
    }
}
