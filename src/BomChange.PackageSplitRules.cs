/*
 * Works out how an FM part's BOM rows are split into packages. OrderInfoPackageSplitRules groups
 * split-rule rows into packages keyed by part number or by drawing number. For each package, the
 * two GetDataPackageSplit methods pick the matching child rows of an FM part and order them, using
 * sort keys that GetSortingProperties and SettingSortFields write into PackingSortRule. They then
 * add the rows' quantities to a running package count, converting main parts by their volume
 * scale. GetPBODSPart finds or creates the PBODS part for a package, adding it to the FM and to
 * the shared _pbodsPartsInUse list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using System.Data.SqlClient;
using System.Data;

namespace Jalnovik.EDS.ConvertToPackage
{
    public partial class BomChange
    {
        #region 獲取需拆包的FM/物料信息

        /// <summary>
        /// Fills packageInfos in place from the split-rule rows. A row with MainPart is an appended
        /// main part. A row with ChildPartNo starts a package keyed by that part number, with
        /// PackageSplitByPart true. Any other row starts a package keyed by ChildDrawingNO. The
        /// result depends on row order, because a main-part row can arrive before or after the
        /// package it belongs to.
        /// </summary>
        private void OrderInfoPackageSplitRules(IEnumerable<FMPackageSplit> fmInfos, Dictionary<string, PackageComplexEntity> packageInfos)
        {
            // Holds main-part rows seen before their package exists, keyed by MainPart, so that a
            // package created later can pick them up. Rows whose key never becomes a package are
            // dropped when the method ends.
            Dictionary<string, List<FMPackageSplit>> relationDic = new Dictionary<string, List<FMPackageSplit>>();
            foreach (FMPackageSplit fmInfo in fmInfos)
            {
                bool IsSplitPart = !string.IsNullOrEmpty(fmInfo.ChildPartNo);
                if (!BusinessCommon.IsEmpty(fmInfo.MainPart))
                {
                    // The package already exists, so the row is attached directly, and its split
                    // flag and order type overwrite the package's own. For example, a main-part
                    // row with no ChildPartNo sets PackageSplitByPart to false on that package.
                    if (packageInfos.ContainsKey(fmInfo.MainPart))
                    {
                        packageInfos[fmInfo.MainPart].PackageSplitByPart = IsSplitPart;
                        packageInfos[fmInfo.MainPart].OrderType = fmInfo.OrderType;
                        packageInfos[fmInfo.MainPart].AppendParts.Add(fmInfo);
                    }
                    else if (relationDic.ContainsKey(fmInfo.MainPart))
                    {
                        relationDic[fmInfo.MainPart].Add(fmInfo);
                    }
                    else
                    {
                        relationDic.Add(fmInfo.MainPart, new List<FMPackageSplit> { fmInfo });
                    }
                }
                else if (IsSplitPart)
                {
                    // The first row for a part number wins; later rows with the same ChildPartNo
                    // are ignored, including their order type.
                    if (!packageInfos.ContainsKey(fmInfo.ChildPartNo))
                    {
                        PackageComplexEntity package = new PackageComplexEntity();
                        package.PrimaryPart = fmInfo;
                        package.PartNo = fmInfo.ChildPartNo;
                        package.PackageSplitByPart = IsSplitPart;
                        package.OrderType = fmInfo.OrderType;
                        // Buffered rows only join AppendParts; unlike a directly attached row,
                        // they do not change the package's split flag or order type.
                        if (relationDic.ContainsKey(package.PartNo))
                        {
                            package.AppendParts.AddRange(relationDic[package.PartNo]);
                        }
                        if (!packageInfos.ContainsKey(package.PartNo))
                        {
                            packageInfos.Add(package.PartNo, package);
                        }
                    }
                }
                else
                {
                    // Same as the part-number branch, but keyed by drawing number, with
                    // PackageSplitByPart false.
                    if (!packageInfos.ContainsKey(fmInfo.ChildDrawingNO))
                    {
                        PackageComplexEntity package = new PackageComplexEntity();
                        package.PrimaryPart = fmInfo;
                        package.PartNo = fmInfo.ChildDrawingNO;
                        package.PackageSplitByPart = IsSplitPart;
                        package.OrderType = fmInfo.OrderType;
                        if (relationDic.ContainsKey(package.PartNo))
                        {
                            package.AppendParts.AddRange(relationDic[package.PartNo]);
                        }
                        if (!packageInfos.ContainsKey(package.PartNo))
                        {
                            packageInfos.Add(package.PartNo, package);
                        }
                    }
                }
            }
        }
        #endregion

        #region 獲取需拆包的料號信

        /// <summary>
        /// Appends the usage rows first and then the main-part rows to the FM's children, recording
        /// each F3000 in settedParts in the same order.
        /// </summary>
        private static void AddFmChildpart(BomJoinPartBase fm, List<string> settedParts, List<BomJoinPartBase> allCurrentDrawingInfo,
            List<BomJoinPartBase> mainPartInfo)
        {
            fm.ChildParts.AddRange(allCurrentDrawingInfo);
            settedParts.AddRange(allCurrentDrawingInfo.Select(p => p.F3000));
            fm.ChildParts.AddRange(mainPartInfo);
            settedParts.AddRange(mainPartInfo.Select(p => p.F3000));
        }

        /// <summary>
        /// 根据图面号进行拆包
        /// </summary>
        private static List<BomJoinPartBase> GetDataPackageSplitByDrawingNo(BomJoinPartBase fmPart, List<BomJoinPartBase> allCurrentDrawingInfo,
           KeyValuePair<string, PackageComplexEntity> item, Dictionary<BomJoinPartBase, double> eachPartQty, Dictionary<string, double> fromConvertedIntoTheMainPart,
            List<EdsDbPropertyOrg> edsDbPropertyOrgs, ref List<BomJoinPartBase> mainPartInfo, ref double count)
        {
            // With an order type, the rows get PackingSortRule keys from GetSortingProperties
            // before sorting; without one, they are sorted by F3000 ascending. The incoming
            // allCurrentDrawingInfo is replaced rather than modified, so the caller sees the new
            // list only through the return value, while mainPartInfo comes back through ref.
            if (!string.IsNullOrEmpty(item.Value.OrderType))
            {
                string sortScope = string.Empty;
                string upOrDown = GetSortingProperties(fmPart, item, edsDbPropertyOrgs, out sortScope);   //取得临时变量upOrDown来标记是正序还是倒序
                #region 取得当前图面对应用料及主料的bom信息
                // Usage rows are the FM children whose drawing number F3001 equals the package
                // key; main-part rows are those whose F3001 matches a ChildDrawingNO among the
                // package's appended rows.
                allCurrentDrawingInfo = fmPart.ChildParts.Where(p => p.F3001 == item.Key).ToList();   //得到当前图面对应用料的bom信息
                mainPartInfo = fmPart.ChildParts.Where(p => item.Value.AppendParts.Exists(q => q.ChildDrawingNO == p.F3001)).ToList();   //得到当前图面对应主料的bom信息
                #endregion
                if (!string.IsNullOrEmpty(sortScope))
                {
                    // In MIX scope the main parts are moved into the usage list and the main list
                    // is emptied. They are then counted below at their plain quantity, with no
                    // volume-scale rounding and no entry in fromConvertedIntoTheMainPart.
                    allCurrentDrawingInfo.AddRange(mainPartInfo);  //如果用料和主料要进行排序时，把主料和用料一起排
                    mainPartInfo = new List<BomJoinPartBase>();
                    allCurrentDrawingInfo = upOrDown == "DESC" ? allCurrentDrawingInfo.OrderByDescending(p => p.PackingSortRule).ToList() 
                        : allCurrentDrawingInfo.OrderBy(p => p.PackingSortRule).ToList();
                }
                else
                {
                    if (upOrDown == "DESC")
                    {
                        allCurrentDrawingInfo = allCurrentDrawingInfo.OrderByDescending(p => p.PackingSortRule).ToList();
                        mainPartInfo = mainPartInfo.OrderByDescending(p => p.PackingSortRule).ToList();
                    }
                    else
                    {
                        allCurrentDrawingInfo = allCurrentDrawingInfo.OrderBy(p => p.PackingSortRule).ToList();
                        mainPartInfo = mainPartInfo.OrderBy(p => p.PackingSortRule).ToList();
                    }
                }
            }
            else
            {
                #region 取得当前图面对应用料及主料的bom信息
                allCurrentDrawingInfo = fmPart.ChildParts.Where(p => p.F3001 == item.Key).OrderBy(p => p.F3000).ToList();   //得到当前图面对应用料的bom信
                mainPartInfo = fmPart.ChildParts.Where(p => item.Value.AppendParts.Exists(q => q.ChildDrawingNO == p.F3001)).OrderBy(p => p.F3000).ToList();   //得到当前图面对应主料的bom信
                #endregion
            }
            // Usage quantities add to count one for one. eachPartQty gets each row once: a row
            // equal in BomID, F3000 and Qty to an existing key is skipped, so a repeated call over
            // the same FM does not record it twice.
            foreach (var childPart in allCurrentDrawingInfo)
            {
                double childQty = BusinessCommon.GetQty(childPart.Qty);
                count += childQty;
                if (eachPartQty.Keys.FirstOrDefault(p => p.BomID == childPart.BomID && p.F3000 == childPart.F3000 && p.Qty == childPart.Qty) == null)
                {
                    eachPartQty.Add(childPart, childQty);
                }
            }
            // Main parts are counted per drawing number in units of their volume scale, rounded
            // up. For example, rows of quantity 5 and 3 with a scale of 4 add ceil(8/4) = 2 to
            // count; with a scale of 3 they add ceil(2.67) = 3.
            foreach (var group in mainPartInfo.GroupBy(p => p.F3001))
            {
                double partQty = 0;
                string drawingNo = group.First().F3001;
                // First always finds a row here, because each main-part row was selected only when
                // some appended row has its drawing number.
                double volumescale = BusinessCommon.GetQty(item.Value.AppendParts.First(p => p.ChildDrawingNO == drawingNo).Volumescale);
                foreach (var groupChild in group)
                {
                    double childQty = BusinessCommon.GetQty(groupChild.Qty);
                    partQty += childQty;
                    if (eachPartQty.Keys.FirstOrDefault(p => p.BomID == groupChild.BomID && p.F3000 == groupChild.F3000 && p.Qty == groupChild.Qty) == null)
                    {
                        eachPartQty.Add(groupChild, childQty);
                    }
                }
                count += Math.Ceiling(partQty / volumescale);
                // Dictionary.Add throws if this drawing number is already a key, so the same main
                // drawing must not be converted twice into one dictionary.
                fromConvertedIntoTheMainPart.Add(drawingNo, volumescale);//存起来当前拆包难导致的主料转换关系
            }
            return allCurrentDrawingInfo;
        }

        /// <summary>
        /// 根据零件料号进行拆包
        /// </summary>
        private static List<BomJoinPartBase> GetDataPackageSplitByPart(BomJoinPartBase fmPart, List<BomJoinPartBase> allCurrentDrawingInfo,
           KeyValuePair<string, PackageComplexEntity> item, Dictionary<BomJoinPartBase, double> eachPartQty, Dictionary<string, double> fromConvertedIntoTheMainPart,
            List<EdsDbPropertyOrg> edsDbPropertyOrgs, ref List<BomJoinPartBase> mainPartInfo, ref double count)
        {
            // Works like the drawing-number split, but matches usage and main-part rows by part
            // number F3000 instead of drawing number.
            if (!string.IsNullOrEmpty(item.Value.OrderType))
            {
                string sortScope = string.Empty;
                string upOrDown = GetSortingProperties(fmPart, item, edsDbPropertyOrgs, out sortScope);
                #region 取得当前料号对应用料及主料的bom信息
                // The package key may be one part number or a comma-separated list. For the key
                // "A,B,C", F3000 "A" matches by StartsWith, "B" by Contains and "C" by EndsWith.
                // No trimming is done, so the key "A, B" would not match "B".
                allCurrentDrawingInfo = fmPart.ChildParts.Where(p => item.Key.StartsWith(p.F3000 + ",") || item.Key.Contains("," + p.F3000 + ",")
                                                || item.Key.EndsWith("," + p.F3000) || p.F3000 == item.Key).ToList();   //得到当前料号对应用料的bom信息
                mainPartInfo = fmPart.ChildParts.Where(p => item.Value.AppendParts.Exists(q => q.ChildPartNo == p.F3000)).ToList();    //得到当前料号对应主料的bom信息
                #endregion
                if (!string.IsNullOrEmpty(sortScope))
                {
                    allCurrentDrawingInfo.AddRange(mainPartInfo);  //如果用料和主料要进行排序时，把主料和用料一起排
                    mainPartInfo = new List<BomJoinPartBase>();
                    allCurrentDrawingInfo = upOrDown == "DESC" ? allCurrentDrawingInfo.OrderByDescending(p => p.PackingSortRule).ToList() 
                        : allCurrentDrawingInfo.OrderBy(p => p.PackingSortRule).ToList();
                }
                else
                {
                    if (upOrDown == "DESC")
                    {
                        allCurrentDrawingInfo = allCurrentDrawingInfo.OrderByDescending(p => p.PackingSortRule).ToList();
                        mainPartInfo = mainPartInfo.OrderByDescending(p => p.PackingSortRule).ToList();
                    }
                    else
                    {
                        allCurrentDrawingInfo = allCurrentDrawingInfo.OrderBy(p => p.PackingSortRule).ToList();
                        mainPartInfo = mainPartInfo.OrderBy(p => p.PackingSortRule).ToList();
                    }
                }
            }
            else
            {
                #region 取得当前料号对应用料及主料的bom信息
                allCurrentDrawingInfo = fmPart.ChildParts.Where(p => item.Key.StartsWith(p.F3000 + ",") || item.Key.Contains("," + p.F3000 + ",")
                    || item.Key.EndsWith("," + p.F3000) || p.F3000 == item.Key).OrderBy(p => p.F3000).ToList();
                mainPartInfo = fmPart.ChildParts.Where(p => item.Value.AppendParts.Exists(q => q.ChildPartNo == p.F3000)).OrderBy(p => p.F3000).ToList();
                #endregion
            }
            foreach (var childPart in allCurrentDrawingInfo)
            {
                double childQty = BusinessCommon.GetQty(childPart.Qty);
                count += childQty;
                if (eachPartQty.Keys.FirstOrDefault(p => p.BomID == childPart.BomID && p.F3000 == childPart.F3000 && p.Qty == childPart.Qty) == null)
                {
                    eachPartQty.Add(childPart, childQty);
                }
            }
            // Main parts are grouped by F3000 and scaled by the Volumescale of the appended row
            // whose ChildPartNo matches, with the same rounding as the drawing split; for example,
            // 10 units at scale 4 add 3.
            foreach (var group in mainPartInfo.GroupBy(p => p.F3000))
            {
                double partQty = 0;
                string partNo = group.First().F3000;
                double volumescale = BusinessCommon.GetQty(item.Value.AppendParts.First(p => p.ChildPartNo == partNo).Volumescale);
                foreach (var groupChild in group)
                {
                    double childQty = BusinessCommon.GetQty(groupChild.Qty);
                    partQty += childQty;
                    if (eachPartQty.Keys.FirstOrDefault(p => p.BomID == groupChild.BomID && p.F3000 == groupChild.F3000 && p.Qty == groupChild.Qty) == null)
                    {
                        eachPartQty.Add(groupChild, childQty);
                    }
                }
                count += Math.Ceiling(partQty / volumescale);
                // Throws on a repeated part number, as in the drawing split.
                fromConvertedIntoTheMainPart.Add(partNo, volumescale);//存起来当前拆包难导致的主料转换关系
            }
            return allCurrentDrawingInfo;
        }

        /// <summary>
        /// Parses OrderType written as up to three comma-separated parts: the sort property with an
        /// optional ':'-separated length, the direction, and the scope. For "3000:4, DESC, MIX" it
        /// sets each FM child's key from property 3000 cut to its last 4 characters, returns "DESC"
        /// and sets sortScope to "MIX". Keys are written on all children of fmPart, not only the
        /// package's rows.
        /// </summary>
        private static string GetSortingProperties(BomJoinPartBase fmPart, KeyValuePair<string, PackageComplexEntity> item, List<EdsDbPropertyOrg> edsDbPropertyOrgs, out string sortScope)
        {
            string[] orderInfos = item.Value.OrderType.Split(',').Select(p => p.TrimStart().TrimEnd()).ToArray();
            string currentSorting = string.Empty;
            string upOrDown = string.Empty;
            sortScope = string.Empty;
            string property = string.Empty;
            if (orderInfos.Length > 0)
            {
                string[] sortingContents = orderInfos[0].Split(':').
                    Select(p => p.TrimStart().TrimEnd()).Where(p => !string.IsNullOrEmpty(p)).ToArray();
                // An empty first part falls back to the property "2000".
                property = sortingContents.Length > 0 ? sortingContents[0] : "2000";
                if (sortingContents.Length > 1)
                {
                    currentSorting = sortingContents[1];
                }
                foreach (var childPart in fmPart.ChildParts)
                {
                    BomChange.SettingSortFields(edsDbPropertyOrgs, property, childPart, currentSorting);
                }
            }
            if (orderInfos.Length > 1)
            {
                upOrDown = orderInfos[1];
            }
            // Only the exact, case-sensitive text DESC gives a descending sort; anything else,
            // including a missing direction, gives ASC.
            if (!string.IsNullOrEmpty(upOrDown) && upOrDown == "DESC")
            {
                upOrDown = "DESC";
            }
            else
            {
                upOrDown = "ASC";
            }
            if (orderInfos.Length > 2)
            {
                sortScope = orderInfos[2];
            }
            // Only an exact MIX survives; any other scope is cleared, and callers test for an
            // empty string.
            if (sortScope != "MIX")
            {
                sortScope = string.Empty;
            }
            return upOrDown;
        }

        /// <summary>
        /// 设置补丁排序的分箱规则
        /// </summary>
        private static void SettingSortFields(List<EdsDbPropertyOrg> edsDbPropertyOrgs,string property, BomJoinPartBase bomJoinPartBase, string sortContent)
        {
            // Resolves the property name. A number is first looked up as a PropId in
            // edsDbPropertyOrgs and replaced by its DbColName; any other text, or a number with no
            // match, is used as the property name as it stands.
            int propId = 0;
            string propertyName = string.Empty;
            if (int.TryParse(property, out propId))
            {
                EdsDbPropertyOrg edsDbPropertyOrg = edsDbPropertyOrgs.FirstOrDefault(o => o.PropId == propId);   //如果是一个属性ID
                if (edsDbPropertyOrg != null)
                {
                    propertyName = edsDbPropertyOrg.DbColName;
                }
                else
                {
                    propertyName = property;
                }
            }
            else
            {
                propertyName = property;
            }
            // GetProperty looks up a public property by exact name on the part's runtime type.
            // When no such property exists, as for an unmatched numeric ID like "2000", the key
            // comes from F2000, which must be non-null on this path.
            PropertyInfo objInfo = bomJoinPartBase.GetType().GetProperty(propertyName); //根据属性名获得属性
            if (objInfo == null)
            {
                int sortingLength = 0;
                // With a numeric sortContent, only the last N characters are used as the sort key,
                // e.g. F2000 "AB1234" with "3" gives "234". A value no longer than N is used whole;
                // a negative N throws.
                bomJoinPartBase.PackingSortRule = int.TryParse(sortContent, out sortingLength) ? bomJoinPartBase.F2000.Substring(Math.Max(0, bomJoinPartBase.F2000.Length - sortingLength)) : bomJoinPartBase.F2000;
                return;
            }
            object value = objInfo.GetValue(bomJoinPartBase, null); //取得此对象的属性值
            // A null property value also falls back to F2000, cut in the same way.
            if (value == null)
            {
                int sortingLength = 0;
                bomJoinPartBase.PackingSortRule = int.TryParse(sortContent, out sortingLength) ? bomJoinPartBase.F2000.Substring(Math.Max(0, bomJoinPartBase.F2000.Length - sortingLength)) : bomJoinPartBase.F2000;
                return;
            }
            string propertyValue = value.ToString();
            int taggingLength = 0;
            // The property value's ToString text becomes the key, cut to its last N characters
            // when sortContent is a number.
            bomJoinPartBase.PackingSortRule = int.TryParse(sortContent, out taggingLength) ? propertyValue.Substring(Math.Max(0, propertyValue.Length - taggingLength)) : propertyValue;
        }

        /// <summary>
        /// Tests qty against an interval written like "[10,20)": '[' and ']' include the bound, '('
        /// and ')' exclude it, and a maximum of "$" means no upper bound. For example, "[10,20)"
        /// accepts 10 and rejects 20, and "(5,$)" accepts anything above 5. Malformed brackets or
        /// numbers return false, and an empty string throws.
        /// </summary>
        private bool IsInRange(string range, double qty)
        {
            // While the text is split, result marks that no comma has been seen yet. Text before
            // the first comma goes to minValue and text after it to maxValue, with every comma
            // skipped. It is reset to true before the bound checks.
            bool result = true;
            char head = range[0];
            char tail = range[range.Length - 1];
            StringBuilder minValue = new StringBuilder();
            StringBuilder maxValue = new StringBuilder();
            for (int i = 1; i < range.Length - 1; i++)
            {
                if (range[i] == ',')
                {
                    result = false;
                }
                else if (result)
                {
                    minValue.Append(range[i]);
                }
                else
                {
                    maxValue.Append(range[i]);
                }
            }
            result = true;
            double min, max;
            if (!double.TryParse(minValue.ToString(), out min))
            {
                return false;
            }
            if (head == '(')
            {
                result = result && qty > min;
            }
            else if (head == '[')
            {
                result = result && qty >= min;
            }
            else
            {
                return false;
            }
            // With an open maximum, the closing bracket is not checked.
            if (maxValue.ToString() == "$")
            {
                return result;
            }
            if (!double.TryParse(maxValue.ToString(), out max))
            {
                return false;
            }
            if (tail == ')')
            {
                result = result && qty < max;
            }
            else if (tail == ']')
            {
                result = result && qty <= max;
            }
            else
            {
                return false;
            }
            return result;
        }
        #endregion

        #region 拆包数据操作
        /// <summary>
        /// Finds or supplies the PBODS part for partNo in the current FM. With isInOther, it only
        /// searches existPBODSs and then _pbodsPartsInUse by F3000, and may return null without
        /// changing anything.
        /// </summary>
        private BomJoinPartBase GetPBODSPart(List<BomJoinPartBase> existPBODSs, string partNo, BomJoinPartBase fmPart,
            BomJoinPartBase sourceFM, bool isInOther, ref List<string> settingParts)
        {
            BomJoinPartBase pbodsPart = null;
            if (isInOther)
            {
                pbodsPart = existPBODSs.FirstOrDefault(p => p.F3000 == partNo);
                pbodsPart = pbodsPart ?? _pbodsPartsInUse.FirstOrDefault(p => p.F3000 == partNo);
                return pbodsPart;
            }
            // A part counts as found when its non-empty F2125 or its F3000 equals partNo. An
            // existing match is returned as it is, and no lists are updated.
            pbodsPart = existPBODSs.FirstOrDefault(p => (!string.IsNullOrEmpty(p.F2125) && p.F2125 == partNo) || p.F3000 == partNo);// 已经存在拆包后分配的PBODS料
            pbodsPart = pbodsPart ?? fmPart.ChildParts.FirstOrDefault(p => (!string.IsNullOrEmpty(p.F2125) && p.F2125 == partNo) || p.F3000 == partNo);
            if (pbodsPart == null)
            {
                // Before creating a row, a match is sought in the source FM and then in
                // _pbodsParts; if one is found, it is passed with true to the BomJoinPartBase
                // constructor to build the new part.
                BomJoinPartBase sourcePbodsPart = sourceFM.ChildParts.FirstOrDefault(p => (!string.IsNullOrEmpty(p.F2125) && p.F2125 == partNo) || p.F3000 == partNo);  //尝试在输出客户中寻找同样的料，防止在输出客户中增加一条数据
                sourcePbodsPart = sourcePbodsPart ?? _pbodsParts.FirstOrDefault(p => (!string.IsNullOrEmpty(p.F2125) && p.F2125 == partNo) || p.F3000 == partNo);
                if (sourcePbodsPart != null)
                {
                    pbodsPart = new BomJoinPartBase(sourcePbodsPart, true);
                }
                else
                {
                    // With no match anywhere, a new PBODS part is built with partNo as its number,
                    // drawing number, parent and final part number, quantity "1" and empty BOM
                    // IDs, and is marked as added.
                    pbodsPart = new BomJoinPartBase();
                    pbodsPart.SetID();
                    pbodsPart.ParentNumber = partNo;
                    pbodsPart.ChildRootGuid = Guid.NewGuid();
                    pbodsPart.BomRootGuid = fmPart.ChildRootGuid;
                    pbodsPart.F3000 = partNo;
                    pbodsPart.F3001 = partNo;
                    pbodsPart.F3007 = null;
                    pbodsPart.F3008 = null;
                    pbodsPart.F3012 = null;
                    pbodsPart.F3100 = null;
                    pbodsPart.OrderId = 0;
                    pbodsPart.Qty = "1";
                    pbodsPart.DrawingTypeCode = (int)DrawingTypeCode.PBODS;
                    pbodsPart.IsAdded = true;
                    pbodsPart.FinalPartNo = partNo;
                    pbodsPart.BomRootID = Guid.Empty;
                    pbodsPart.BomID = Guid.Empty;
                    pbodsPart.PartSecID = 0;
                    pbodsPart.PartID = 0;
                }
                // A duplicate here is a row with the same F3000 whose ParentNumber equals the FM's
                // F3000.
                if (!existPBODSs.Exists(p => p.F3000 == pbodsPart.F3000 && p.ParentNumber == fmPart.F3000))  //需要加入到当前PBODS，并且不存在当前PBODS的数据中
                {
                    existPBODSs.Add(pbodsPart);
                }
                if (!_pbodsPartsInUse.Exists(p => p.F3000 == pbodsPart.F3000 && p.ParentNumber == fmPart.F3000))   //需要分配在当前输出客户中的PBODS料
                {
                    _pbodsPartsInUse.Add(pbodsPart);
                }
                // The part is also recorded in settingParts and appended to the FM's children, so
                // a later call for the same partNo finds it through the fmPart lookup above
                // instead of creating another.
                settingParts.Add(pbodsPart.F3000);
                fmPart.ChildParts.Add(pbodsPart);
            }
            return pbodsPart;
        }
        #endregion
    }
}
