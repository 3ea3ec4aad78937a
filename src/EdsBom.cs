/*
 * Holds one BOM path as an ordered list of BomJoinPartBase entries, plus flags about its parent,
 * loop and FM, and collects ErrorBom records that turn an ErrorType into localized text. Every
 * EdsBom takes its ID from one static counter shared by all instances when either constructor
 * runs. The copy constructor rebuilds the part list and copies the loop, FM and delete fields, but
 * not the package flags, index or errors. EqualPath compares two boms position by position from a
 * chosen offset, and ErrorBom.ToString picks text keys by error type and joins PartPath entries
 * between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Jalnovik.EDS.ConvertToPackage
{
    public class EdsBom
    {
        /// <summary>
        /// Next ID to hand out: a constructor takes the current value and then increments it, so
        /// the first bom built gets 1 and the second gets 2. Reading any bom's ID resets the
        /// counter to 1 once it reaches int.MaxValue - 1.
        /// </summary>
        private static int IDENTITYSPECTION = 1;

        /// <summary>
        /// Never null: assigning null stores a new empty list instead, so the indexer and EqualPath
        /// can read Count without a null check.
        /// </summary>
        public List<BomJoinPartBase> BomPaths
        {
            get
            {
                return bomPaths;
            }
            set
            {
                if (value == null)
                {
                    bomPaths = new List<BomJoinPartBase>();
                }
                else
                {
                    bomPaths = value;
                }
            }
        }
        private List<BomJoinPartBase> bomPaths = new List<BomJoinPartBase>();
        /// <summary>
        /// The copy constructor does not copy this, so a copied bom starts at -1.
        /// </summary>
        public int PackageFirstIndex = -1;
        /// <summary>
        /// 父件是否是已创建PackagePart
        /// </summary>
        public bool IsHavePackagePart = false;
        public bool IsDelete { get; set; }
        /// <summary>
        /// 是否有FM成分表
        /// </summary>
        public bool IsMultiFm = false;
        /// <summary>
        /// 父FM的编号
        /// </summary>
        public string CurrentFMNo = string.Empty;

        /// <summary>
        /// 所在环的名称
        /// </summary>
        public string LoopName = string.Empty;
        /// <summary>
        /// 所在环路顺号
        /// </summary>
        public string LoopNo = string.Empty;

        private int _ID;
        public int ID 
        {
            get
            {
                // The reset only touches the shared counter, so the value returned is still this
                // instance's own _ID, and boms constructed later restart numbering at 1.
                if (IDENTITYSPECTION == int.MaxValue - 1)
                {
                    IDENTITYSPECTION = 1;
                }
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public List<ErrorBom> Errors = new List<ErrorBom>();

        /// <summary>
        /// Assigns the next counter value as this bom's ID and leaves BomPaths empty.
        /// </summary>
        public EdsBom()
        {
            this._ID = EdsBom.IDENTITYSPECTION++;
        }

        /// <summary>
        /// Each part is rebuilt through new BomJoinPartBase(part, true) into this bom's own list,
        /// so the two boms never share the list object. PackageFirstIndex, IsHavePackagePart,
        /// IsMultiFm and Errors keep their defaults rather than the source's values.
        /// </summary>
        public EdsBom(EdsBom bom)
        {
            foreach (BomJoinPartBase part in bom.BomPaths)
            {
                this.BomPaths.Add(new BomJoinPartBase(part, true));
            }
            this.IsDelete = bom.IsDelete;
            this.CurrentFMNo = bom.CurrentFMNo;
            this.LoopName = bom.LoopName;
            this.LoopNo = bom.LoopNo;
            this.IsFMAndPBODS = bom.IsFMAndPBODS;
            // A copy never inherits the source ID; it takes the next counter value as a new bom
            // would.
            this._ID = EdsBom.IDENTITYSPECTION++;
        }

        /// <summary>
        /// An index past the end throws IndexOutOfRangeException here, while a negative index is
        /// left to List&lt;T&gt;, which throws ArgumentOutOfRangeException.
        /// </summary>
        public BomJoinPartBase this[int i]
        {
            get
            {
                if (i >= this.BomPaths.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return this.BomPaths[i];
            }
            set
            {
                if (i >= this.BomPaths.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                this.BomPaths[i] = value;
            }
        }

        /// <summary>
        /// Paths must be the same length before any element is compared. An offset at or past that
        /// length counts as equal with no comparison, so two 3-part paths with offset 3 return true
        /// even if every part differs. Otherwise each position from offset to the end must match on
        /// both OrderId and PartGuid: with offset 1, only indices 1 and 2 are checked, and
        /// differing entries at index 0 are ignored.
        /// </summary>
        public bool EqualPath(EdsBom dataBom, int offset)
        {
            if (this.BomPaths.Count != dataBom.BomPaths.Count)
            {
                return false;
            }
            if (this.BomPaths.Count <= offset)
            {
                return true;
            }
            // offset must not be negative, because the loop would then read index -1 and the list
            // would throw.
            for (int i = offset; i < this.BomPaths.Count; i++)
            {
                if (this.BomPaths[i].OrderId != dataBom.BomPaths[i].OrderId || this.BomPaths[i].PartGuid != dataBom.BomPaths[i].PartGuid)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 父件是否是FM、PackagePart、ODS
        /// </summary>
        public bool IsFMAndPBODS = false;
    }

    /// <summary>
    /// One error record: the part number, its drawing type, the kind of error, and the path and
    /// quantity data that ToString folds into the message.
    /// </summary>
    public class ErrorBom
    {
        public string PartNo { get; set; }
        public DrawingTypeCode DrawingTypeCode { get; set; }
        public ErrorType ErrorType { get; set; }
        public List<string> PartPath = new List<string>();
        public List<string> ErrorPartNos = new List<string>();
        /// <summary>
        /// Keyed by string, but ToString uses only each entry's value pair, passing its Key and
        /// Value as the two format arguments.
        /// </summary>
        public Dictionary<string, KeyValuePair<double, double>> ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>();
        /// <summary>
        /// Builds the message from localized text keys chosen by ErrorType. An ErrorType with no
        /// case here, such as A_TWOBYAE | E_TWOBYAE = 3, yields an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            switch (this.ErrorType)
            {
                case ErrorType.A_TWOBYAE:
                case ErrorType.E_TWOBYAE:
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_AssemblyDNo"));
                    sb.Append(PartNo);
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_DifferentAssemblyParts"));
                    // These assembly cases join path entries with '、', so PartPath [P1, P2, P3]
                    // appends P1、P2、P3.
                    for (int i = 0; i < PartPath.Count; i++)
                    {
                        sb.Append(PartPath[i]);
                        if (PartPath.Count - 1 != i)
                            sb.Append("、");
                    }
                    break;
                case ErrorType.A_TWOBYFM:
                case ErrorType.E_TWOBYFM:
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_AssemblyDNo"));
                    sb.Append(PartNo);
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_DifferentFM"));
                    for (int i = 0; i < PartPath.Count; i++)
                    {
                        sb.Append(PartPath[i]);
                        if (PartPath.Count - 1 != i)
                            sb.Append("、");
                    }
                    break;
                case ErrorType.FM_TWOBYAE:
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("PartNo"));
                    sb.Append(PartNo);
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_ParentPartNo"));
                    // The FM cases join the path with '->' instead, giving a chain such as
                    // P1->P2->P3.
                    for (int i = 0; i < PartPath.Count; i++)
                    {
                        sb.Append(PartPath[i]);
                        if (PartPath.Count - 1 != i)
                            sb.Append("->");
                    }
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_TagAssemblyDNo"));
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_PackageNoasParentPartNo"));
                    break;
                case ErrorType.FM_HASTWO:
                    for (int i = 0; i < PartPath.Count; i++)
                    {
                        sb.Append(PartPath[i]);
                        if (PartPath.Count - 1 != i)
                            sb.Append("->");
                    }
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_ExsitManyPackageNo"));
                    break;
                case ErrorType.FM_HASNONE:
                    for (int i = 0; i < PartPath.Count; i++)
                    {
                        sb.Append(PartPath[i]);
                        if (PartPath.Count - 1 != i)
                            sb.Append("->");
                    }
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_NotExsitPackageNo"));
                    break;
                case ErrorType.FM_TWOBYNUMBER:
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("PartNo"));
                    sb.Append(PartNo);
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_AsPackageNo"));
                    break;
                case ErrorType.A_INTWOLOOP:
                case ErrorType.E_INTWOLOOP:
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_AssemblyDNo"));
                    sb.Append(PartNo);
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_3DLoopPackageDone"));
                    break;
                case ErrorType.FM_HASCHILDNOTPBODS:
                    sb.Append("FM：");
                    sb.Append(PartNo);
                    sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("EntityBase_ExsitNotSetPartNo"));
                    break;
                case ErrorType.Part_Quantity:
                    // Appends one PartNo-prefixed sentence per dictionary entry, so two entries
                    // repeat PartNo twice and an empty dictionary gives an empty string.
                    foreach (KeyValuePair<string, KeyValuePair<double, double>> item in ErrorQuantityList)
                    {
                        sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("PartNo"));
                        sb.Append(PartNo);
                        sb.Append(string.Format(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("BomChange_ErrorQuantityMessage"), item.Value.Key, item.Value.Value));
                    }
                    break;
                case ErrorType.Part_NotExistDesignBom:
                    foreach (KeyValuePair<string, KeyValuePair<double, double>> item in ErrorQuantityList)
                    {
                        sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("PartNo"));
                        sb.Append(PartNo);
                        sb.Append(string.Format(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("BomChange_NotExistDesignBom"), item.Value.Key, item.Value.Value));
                    }
                    break;
                case ErrorType.Part_NotExistMBom:
                    foreach (KeyValuePair<string, KeyValuePair<double, double>> item in ErrorQuantityList)
                    {
                        sb.Append(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("PartNo"));
                        sb.Append(PartNo);
                        sb.Append(string.Format(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("BomChange_NotExistMBom"), item.Value.Key, item.Value.Value));
                    }
                    break;
            }
            // Drops any trailing '、' or '-' characters from the finished text, whatever produced
            // them; '>' is not in the set and stays.
            return sb.ToString().TrimEnd('、', '-');
        }
    }
}
