using System;
using System.Collections.Generic;

namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// Describes a package part: where it came from, which FMs contain it, and its parents, keyed
    /// by offset within the path.
    /// </summary>
    public class PackagePartEntity
    {
        /// <summary>
        /// PartNo
        /// </summary>
        public string PartNo { get; set; }
        /// <summary>
        /// 实体类型
        /// </summary>
        public DrawingTypeCode DrawingType { get; set; }
        /// <summary>
        /// PackagePart转换Part的来源编号，FM或PackagePart编号
        /// </summary>
        public string SourceNo { get; set; }
        /// <summary>
        /// 当前PackagePart存在的FM列表
        /// </summary>
        public List<string> FMNos = new List<string>();

        /// <summary>
        /// 存储PackagePart的偏移位置和父级PackagePart编号
        /// </summary>
        public Dictionary<int,string> ParentPackage = new Dictionary<int,string>();

        /// <summary>
        /// 存储PackagePart的偏移位置和父级PartGuid
        /// </summary>
        public Dictionary<int, List<Guid>> ParentPartNo = new Dictionary<int,List<Guid>>();
        /// <summary>
        /// 存储FM和PackagePart的Path
        /// </summary>
        public List<int> Paths = new List<int>();
    }
}
