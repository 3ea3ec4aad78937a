/*
 * Represents one bill-of-materials line joined with its part data. A line is built in one of two
 * ways: from dynamic bom, part, part-section and drawing records, reading optional members only
 * when the record's runtime type has them, or as a copy of another line. Each instance draws its
 * ID from one static counter shared by all lines, either at construction, through SetID, or on the
 * first read of ID. Lines sort by F3000, and FinalPartNo falls back to F3000 until a different
 * number is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// Implements the non-generic IComparable, so a collection of lines can be sorted through
    /// CompareTo by F3000.
    /// </summary>
    public class BomJoinPartBase : IComparable
    {
        /// <summary>
        /// Static, so every constructor, ID getter and SetID call in the process reads and advances
        /// this one value, which starts at 1.
        /// </summary>
        private static int IDENTITYSPECTION = 1;
        /// <summary>
        /// Copies another line field by field. The ID comes from bomBase.ID, so the copy shares its
        /// source's ID, and if the source had none yet, that read first assigns one to it.
        /// ParentPaths and ParentPathBomId are assigned by reference, so both lines share the same
        /// dictionary and list. ChildParts, OriginalAParts and EdsTypeChanges get their own lists
        /// that hold the same elements. OutPutParaList, ColorStyle and PartGuid are copied only
        /// when copyPartInfo is true; otherwise PartGuid stays Guid.Empty and the two strings stay
        /// null.
        /// </summary>
        public BomJoinPartBase(BomJoinPartBase bomBase, bool copyPartInfo)
        {
            this.LoopName = bomBase.LoopName;
            this.LoopNo = bomBase.LoopNo;
            this.F3014 = bomBase.F3014;
            this.Batch = bomBase.Batch;
            this.BomRootGuid = bomBase.BomRootGuid;
            this.ChildRootGuid = bomBase.ChildRootGuid;
            this.DrawingTypeCode = bomBase.DrawingTypeCode;
            this.Uom = bomBase.Uom;
            this.F3000 = bomBase.F3000;
            this.F2000 = bomBase.F3000;
            this.F3001 = bomBase.F3001;
            this.F3003 = bomBase.F3003;
            this.F3006 = bomBase.F3006;
            this.F3007 = bomBase.F3007;
            this.F3008 = bomBase.F3008;
            this.F3012 = bomBase.F3012;
            this.F3100 = bomBase.F3100;
            this.F3101 = bomBase.F3101;
            this.F3102 = bomBase.F3102;
            this.F3108 = bomBase.F3108;
            this.F3120 = bomBase.F3120;
            this.F3121 = bomBase.F3121;
            this.F3200 = bomBase.F3200;
            this.OrderId = bomBase.OrderId;
            this.DesignOrderId = bomBase.OrderId;
            this.IsOriginalPart = bomBase.IsOriginalPart;
            this.ParentNumber = bomBase.ParentNumber;
            this.ParentPaths = bomBase.ParentPaths;
            this.ParentPathBomId = bomBase.ParentPathBomId;
            this.Qty = bomBase.Qty;
            this.ID = bomBase.ID;
            this.BomID = bomBase.BomID;
            this.PartID = bomBase.PartID;
            this.PartSecID = bomBase.PartSecID;
            this.BomRootID = bomBase.BomRootID;
            this.IsAdded = bomBase.IsAdded;
            this.IsBomUnStandard = bomBase.IsBomUnStandard;
            this.F2120 = bomBase.F2120;
            this.F2125 = bomBase.F2125;
            this.F2019 = bomBase.F2019;
            this.F2012 = bomBase.F2012;
            this.F2050 = bomBase.F2050;
            this.F2052 = bomBase.F2052;
            this.ChildParts.AddRange(bomBase.ChildParts);
            this.OriginalAParts.AddRange(bomBase.OriginalAParts);
            this.EdsTypeChanges.AddRange(bomBase.EdsTypeChanges);
            this.IsEDSTypeChanded = bomBase.IsEDSTypeChanded;
            this.isFlag = bomBase.isFlag;
            if (copyPartInfo)
            {
                this.OutPutParaList = bomBase.OutPutParaList;
                this.ColorStyle = bomBase.ColorStyle;
                this.PartGuid = bomBase.PartGuid;
            }
        }
        /// <summary>
        /// Worked example: with the counter at 1, the increment runs first, so this line gets ID 2
        /// and the counter stays at 2. This is the only constructor that creates a fresh, empty
        /// ParentPathBomId.
        /// </summary>
        public BomJoinPartBase()
        {
            
            // The counter is shared by all lines, so each line built here gets the next ID.
            IDENTITYSPECTION++;
            this._ID = IDENTITYSPECTION;
            this.ParentPathBomId = new List<object>();
        }
        /// <summary>
        /// Builds a line from dynamic records. Optional members are read only after checking the
        /// record's runtime type with reflection, because reading a member that the runtime type
        /// lacks through dynamic throws at run time. When part or partSec is null, its block is
        /// skipped.
        /// </summary>
        public BomJoinPartBase(dynamic bom, dynamic part, dynamic partSec, dynamic bomRoot, dynamic drawing)
        {
            Type partType = bom.GetType();
            // IDENTITYSPECTION is shared by all lines, so a line built here takes the next ID.
            this._ID = IDENTITYSPECTION++;
            this.Batch = "";
            this.BomRootGuid = bom.BomRootOrgGuid;
            // A null DrawingTypeCode becomes 0 so that it fits the non-nullable int property.
            this.DrawingTypeCode = drawing.DrawingTypeCode ?? 0;
            this.Uom = drawing.F1003;
            this.F3000 = bom.F3000;
            this.F2000 = bom.F3000;
            this.F3001 = bom.F3001;
            this.F3003 = bom.F3003;
            this.F3006 = bom.F3006;
            this.F3007 = bom.F3007;
            this.F3008 = bom.F3008;
            this.F3012 = bom.F3012;
            this.F3100 = bom.F3100;
            this.F3101 = bom.F3101;
            this.F3102 = bom.F3102;
            this.F3108 = bom.F3108;
            // partType still holds bom's runtime type here; it is reassigned to part's type and
            // then to partSec's type below.
            if (partType.GetProperties().FirstOrDefault(p => p.Name == "F3120") != null)
            {
                this.F3120 = bom.F3120;
            }
            if (partType.GetProperties().FirstOrDefault(p => p.Name == "F3121") != null)
            {
                this.F3121 = bom.F3121;
            }
            if (partType.GetProperties().FirstOrDefault(p => p.Name == "F3014") != null)
            {
                this.F3014 = bom.F3014;
            }
            this.F3200 = bom.F3200;
            this.BomID = bom.AutoID;
            // F2052 and F2050 are set in order from bom, then part, then partSec, and the last
            // record that has the property wins: if bom and partSec both have F2050, partSec's
            // value is kept.
            if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2052") != null)
            {
                this.F2052 = bom.F2052;
            }
            if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2050") != null)
            {
                this.F2050 = bom.F2050;
            }
            if (part != null)
            {
                this.F2120 = part.F2120;
                this.F2125 = part.F2125;
                this.F2019 = part.F2019;
                partType = part.GetType();
                if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2052") != null)
                {
                    this.F2052 = part.F2052;
                }
                if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2050") != null)
                {
                    this.F2050 = part.F2050;
                }
                if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2012") != null)
                {
                    this.F2012 = part.F2012;
                }
            }
            if (partSec != null)
            {
                partType = partSec.GetType();
                if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2052") != null)
                {
                    this.F2052 = partSec.F2052;
                }
                if (partType.GetProperties().FirstOrDefault(p => p.Name == "F2050") != null)
                {
                    this.F2050 = partSec.F2050;
                }
            }
            // PartGuid comes from partSec.PartGuid when present, else from bom.ChildPartGuid. When
            // neither exists, a new random Guid is made and the line is marked IsBomUnStandard, so
            // such a line gets a different PartGuid each time it is built.
            if (partSec != null && partSec.PartGuid != null)
            {
                this.PartGuid = partSec.PartGuid;
            }
            else
            {
                if (bom != null)
                {
                    if (bom.ChildPartGuid != null)
                    {
                        this.PartGuid = bom.ChildPartGuid;
                    }
                    else
                    {
                        this.PartGuid = System.Guid.NewGuid();
                        this.IsBomUnStandard = true;
                    }
                }
            }
            // A null OrderId becomes 0.
            this.OrderId = bom.OrderId ?? 0;
            this.ParentNumber = bom.ParentNumber;
            this.Qty = bom.Qty;
        }
        /// <summary>
        /// The ID is assigned lazily from the shared counter while _ID is still -1. The counter
        /// resets to 1 once it reaches int.MaxValue - 1, so it cannot overflow.
        /// </summary>
        public int ID
        {
            // Once _ID is set, later reads return the same value; assigning -1 through the setter
            // makes the next read draw a fresh number. Worked example: with the counter at 5 and
            // _ID at -1, ID returns 5 and the counter moves to 6.
            get
            {
                if (IDENTITYSPECTION == int.MaxValue-1)
                {
                    IDENTITYSPECTION = 1;
                }
                if (this._ID == -1)
                {
                    this._ID = IDENTITYSPECTION++;
                }
                return _ID;
            }
            set { this._ID = value; }
        }
        /// <summary>
        /// This takes the current value of the shared counter and then increments it, so the line
        /// gets an ID that no other line has.
        /// </summary>
        public void SetID()
        {
            // Unlike the ID getter, this replaces an ID the line already has.
            this._ID = IDENTITYSPECTION++;
        }
        /// <summary>
        /// -1 means no ID has been drawn yet; the ID getter checks for it before drawing one.
        /// </summary>
        private int _ID=-1;
        public string ParentNumber { get; set; }
        public Guid BomRootGuid { get; set; }
        public Guid ChildRootGuid { get; set; }
        public string F3000 { get; set; }
        public string F2000 { get; set; }
        public string F3001 { get; set; }
        public string F3003 { get; set; }
        public string F3006 { get; set; }
        public string F3008 { get; set; }
        public string F3007 { get; set; }
        public string F3100 { get; set; }
        public string F3101 { get; set; }
        public string F3102 { get; set; }
        public int? F3012 { get; set; }
        public string Batch { get; set; }
        public string F3014 { get; set; }
        public int OrderId { get; set; }
        public int DesignOrderId { get; set; }
        public string Qty { get; set; }
        public int DrawingTypeCode { get; set; }
        public string Uom { get; set; }
        public dynamic PartID { get; set; }
        public dynamic PartSecID { get; set; }
        public string ColorStyle { get; set; }
        public string OutPutParaList { get; set; }
        public Guid PartGuid { get; set; }
        public Guid? BomID { get; set; }
        public Guid? BomRootID { get; set; }
        public bool IsNewRoot { get; set; }
        /// <summary>
        /// The dynamic-record constructor does not set this, so it stays null on such lines unless
        /// assigned later.
        /// </summary>
        public List<object> ParentPathBomId { get; set; }
        public EdsBom CurrentDataBom { get; set; }
        public bool isFlag;
        /// <summary>
        /// 是非EDS标准类型零件
        /// </summary>
        public bool IsBomUnStandard { get; set; }
        /// <summary>
        /// 是否子级非EDS标准类型零件
        /// </summary>
        public bool IsChildUnStandard { get; set; }
        /// <summary>
        /// F2120
        /// </summary>
        public string F2120 { get; set; }
        /// <summary>
        /// F2125
        /// </summary>
        public string F2125 { get; set; }
        /// <summary>
        /// F2012
        /// </summary>
        public int? F2012 { get; set; }
        /// <summary>
        /// F2019
        /// </summary>
        public string F2019 { get; set; }
        /// <summary>
        /// F2052
        /// </summary>
        public string F2052 { get; set; }
        /// <summary>
        /// F2050
        /// </summary>
        public string F2050 { get; set; }
        public string F3200 { get; set; }
        public string F3108 { get; set; }
        public string F3120 { get; set; }
        public string F3121 { get; set; }
        /// <summary>
        /// These start as empty strings rather than null; only the copy constructor assigns them.
        /// </summary>
        public string LoopName = string.Empty;
        public string LoopNo = string.Empty;
        public string PackingSortRule { get; set; }
        /// <summary>
        /// 原路径
        /// </summary>
        public List<string> ParentPath = new List<string>();
        /// <summary>
        /// 未标准零件关系
        /// </summary>
        public Dictionary<int, List<ParentPathEntity>> ParentPaths = new Dictionary<int, List<ParentPathEntity>>();
        /// <summary>
        /// 类型变更
        /// </summary>
        public List<PartUnStandardType> EdsTypeChanges = new List<PartUnStandardType>();
        /// <summary>
        /// 是否原始零件
        /// </summary>
        public bool IsOriginalPart = true;
        /// <summary>
        /// 最后零件号
        /// </summary>
        private string _finalPartNo;
        /// <summary>
        /// Worked example: with F3000 "A1" and nothing set, this returns "A1"; after setting "B2"
        /// it returns "B2"; setting null or an empty string makes it follow F3000 again.
        /// </summary>
        public string FinalPartNo
        {
            get
            {
                if (string.IsNullOrEmpty(this._finalPartNo))
                {
                    return this.F3000;
                }
                else
                {
                    return this._finalPartNo;
                }
            }
            set
            {
                this._finalPartNo = value;
            }
        }
        public bool IsDeleted { get; set; }
        public bool IsAdded { get; set; }
        public bool IsEDSTypeChanded { get; set; }
        

        /// <summary>
        /// Uses string.Compare on F3000, under which null sorts before any other string. Any
        /// argument that is not a BomJoinPartBase, including null, compares as equal, so such
        /// values are left unordered.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is BomJoinPartBase)
            {
                return string.Compare(this.F3000, (obj as BomJoinPartBase).F3000);
            }
            return 0;
        }

        /// <summary>
        /// The copy constructor fills new instances of these lists with the same element objects,
        /// so changing a child through one line also changes it for the copy.
        /// </summary>
        public List<BomJoinPartBase> ChildParts = new List<BomJoinPartBase>();
        public List<BomJoinPartBase> OriginalAParts = new List<BomJoinPartBase>();
        public Guid? MergeGuid;
    }
}
