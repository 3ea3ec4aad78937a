/*
 * Turns flat BOM paths into a linked part tree and inserts package parts into those paths.
 * ToBaseEntities walks every path one depth level per pass and attaches each entry under its
 * parent, with a root built from DTXH. SetParentPackage puts a package part into one path at a
 * given index, gets that part from SetAEBom, and records where the package sits in
 * _packageParentInfos. SetAEBom builds each package part once, caches it in _packageIDs, and
 * returns clones on later calls. A caller of SetParentPackage carries lastPackage and
 * lastPackagePath from one call to the next along a path. ErrorInfos condenses ConvertErrors
 * according to app settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Velririx.EDS.ExcelAddIn.LanguagePackage;
using System.Configuration;

namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// BOM转包
    /// </summary>
    public partial class BomChange
    {
        /// <summary>
        /// 将Path信息转化为基本的实体，建立关联的ID
        /// </summary>
        /// <returns>转化后的实体</returns>
        public List<BomJoinPartBase> ToBaseEntities()
        {
            // With no paths at all, the result is empty and no root entry is built.
            if (_dataBoms.Count == 0)
            {
                return new List<BomJoinPartBase>();
            }
            var i = 0;
            // Paths with no entries never reach a last level, so only non-empty paths count toward
            // the stop condition.
            int count = _dataBoms.Count(p => p.BomPaths.Count > 0);
            var lineCount = 0;
            List<KeyValuePair<int, BomJoinPartBase>> entities = new List<KeyValuePair<int, BomJoinPartBase>>();
            // Each pass i attaches the parts at depth i of every path. The loop has no bound of
            // its own and ends only once every path has reached its last level
            // (lineCount == count). A path with no entries is left out of count, as it never
            // counts toward lineCount.
            for (i = 0; ; i++)
            {
                if (i == 0)
                {
                    // The root carries DTXH as its part number. Its ChildRootGuid becomes the
                    // BomRootGuid of every level-0 entry attached to it.
                    BomJoinPartBase root = new BomJoinPartBase();
                    root.F3000 = DTXH;
                    root.FinalPartNo = DTXH;
                    root.ChildRootGuid = Guid.NewGuid();
                    entities.Add(new KeyValuePair<int, BomJoinPartBase>(root.ID, root));
                    foreach (var dataBom in _dataBoms)
                    {
                        // lineCount counts paths whose final level is i. Each path is counted
                        // once, on the pass that equals its last index, so lineCount == count
                        // only after the deepest path has been handled.
                        if (i == dataBom.BomPaths.Count - 1)
                        {
                            lineCount++;
                        }
                        if (i <= dataBom.BomPaths.Count - 1)
                        {
                            // Level-0 entries are deduplicated by ID. When a later path starts
                            // with an entry whose ID is already under the root, that entry is
                            // neither attached nor stamped with new guids.
                            if (root.ChildParts.FirstOrDefault(p => p.ID == dataBom[i].ID) == null)
                            {
                                dataBom[i].BomRootGuid = root.ChildRootGuid;
                                dataBom[i].ChildRootGuid = Guid.NewGuid();
                                dataBom[i].ParentNumber = root.F3000;
                                root.ChildParts.Add(dataBom[i]);
                                entities.Add(new KeyValuePair<int, BomJoinPartBase>(dataBom[i].ID, dataBom[i]));
                            }
                        }
                    }
                }
                else
                {
                    foreach (var dataBom in _dataBoms)
                    {
                        if (i == dataBom.BomPaths.Count - 1)
                        {
                            lineCount++;
                        }
                        if (i <= dataBom.BomPaths.Count - 1)
                        {
                            // The parent is the entity already placed for this path's previous
                            // level. It is looked up again rather than taken from dataBom[i - 1],
                            // because that entry may have been skipped as a duplicate of an entity
                            // with the same ID.
                            var parent = GetBomFromEntity(entities, dataBom[i - 1]);
                            // If no parent is found, this entry is not attached. The next level of
                            // the same path then usually finds no parent either, so the rest of
                            // that branch drops out.
                            if (parent != null)
                            {
                                // Entries are deduplicated by ID among the children of one parent,
                                // so two paths that share a prefix produce one branch.
                                if (parent.ChildParts.FirstOrDefault(p => p.ID == dataBom[i].ID) == null)
                                {
                                    dataBom[i].BomRootGuid = parent.ChildRootGuid;
                                    dataBom[i].ChildRootGuid = Guid.NewGuid();
                                    dataBom[i].ParentNumber = parent.F3000;
                                    parent.ChildParts.Add(dataBom[i]);
                                    entities.Add(new KeyValuePair<int, BomJoinPartBase>(dataBom[i].ID, dataBom[i]));
                                }
                            }
                        }
                    }
                }
                // Example: with path lengths 2 and 3, count is 2. Pass 1 ends the first path
                // (lineCount 1) and pass 2 ends the second (lineCount 2), so the loop stops after
                // three passes.
                if (lineCount == count)
                {
                    break;
                }
            }

            // The list keeps insertion order: the root first, then all level-0 entries, then level
            // 1, and so on.
            return entities.Select(p => p.Value).ToList();
        }

        /// <summary>
        /// 获取查找当前节点父级
        /// </summary>
        /// <param name="dic">数据源</param>
        /// <param name="part">当前节点</param>
        private BomJoinPartBase GetBomFromEntity(List<KeyValuePair<int, BomJoinPartBase>> dic, BomJoinPartBase part)
        {
            // First, a strict match on part number, ID, OrderId, BomRootGuid and parent path. The
            // scan runs from the end, so the most recently placed entity wins.
            for (var i = dic.Count - 1; i >= 0; i--)
            {
                if (part.F3000 == dic[i].Value.F3000)
                {
                    if (part.ID == dic[i].Value.ID)
                    {
                        if (part.OrderId == dic[i].Value.OrderId)
                        {
                            if (part.BomRootGuid == dic[i].Value.BomRootGuid)
                            {
                                if (IsSamePath(part.ParentPathBomId, dic[i].Value.ParentPathBomId))
                                {
                                    return dic[i].Value;
                                }
                            }
                        }
                    }
                }
            }
            // Fallback match that ignores OrderId and BomRootGuid. It catches an entry whose guids
            // were never stamped because it was skipped as a duplicate.
            for (var i = dic.Count - 1; i >= 0; i--)
            {
                if (part.F3000 == dic[i].Value.F3000)
                {
                    if (part.ID == dic[i].Value.ID)
                    {
                        if (IsSamePath(part.ParentPathBomId, dic[i].Value.ParentPathBomId))
                        {
                            return dic[i].Value;
                        }
                    }
                }
            }
            // Null makes ToBaseEntities skip the entry.
            return null;
        }

        /// <summary>
        /// 错误项
        /// </summary>
        public List<string> ErrorInfos
        {
            get
            {
                // SpecItems is a comma-separated list of error type numbers. For "3,x,5" the list
                // becomes [3, 5], and items that do not parse are dropped silently.
                string specItems = ConfigurationManager.AppSettings["SpecItems"];
                List<int> specErrorType = new List<int>();
                if (!String.IsNullOrEmpty(specItems))
                {
                    string[] array = specItems.Split(',');
                    foreach (var item in array)
                    {
                        int type;
                        if (int.TryParse(item, out type))
                        {
                            specErrorType.Add(type);
                        }
                    }
                }
                bool findOtherError = false;
                List<string> errors = new List<string>();
                // The list is rebuilt on every read. Errors whose type is listed are hidden, and
                // the others are added once each by their string form.
                foreach (var item in ConvertErrors)
                {
                    if (specErrorType.Contains((int)item.ErrorType))
                    {
                        findOtherError = true;
                        continue;
                    }
                    string error = item.ToString();
                    if (!errors.Contains(error))
                    {
                        errors.Add(error);
                    }
                }
                // All hidden errors together add exactly one summary line: the OtherError setting
                // if it is set, otherwise the localized default text.
                if (findOtherError)
                {
                    var errorType = ConfigurationManager.AppSettings["OtherError"];
                    errors.Add(string.IsNullOrEmpty(errorType) ? LanguageHelper_ConvertToPackage.GetString("BomChange_OtherBoxNotExsitChildPart") : errorType);
                }
                return errors;
            }
        }

        /// <summary>
        /// 将包件设置为父级
        /// </summary>
        /// <param name="packageNo">包件</param>
        /// <param name="dataBom">BOM</param>
        /// <param name="drawingType">图类型</param>
        /// <param name="index">位置</param>
        private PackagePartEntity SetParentPackage(string packageNo, EdsBom dataBom, DrawingTypeCode drawingType, ref int index, ref string lastPackage, ref List<Guid> lastPackagePath)
        {
            // at is the index of the path entry before the insertion point, clamped to 0. For
            // index 0, the first entry is used.
            int at = index - 1;
            if (at < 0) at = 0;
            if (_mfgAndEnterMapping.Keys.Contains(packageNo))
            {
                packageNo = _mfgAndEnterMapping[packageNo];
            }
            //DTXH 小包等一个结构关联多个不同层级的不同包件
            string key = packageNo;
            // A looped structure can hang the same package at several levels, so its key is made
            // unique by adding the BomID of the preceding entry.
            if (!BusinessCommon.IsEmpty(dataBom.LoopName))
            {
                key += "-" + dataBom.BomPaths[at].BomID;
            }
            if (!_mfgAndEnterBomIdMapping.Keys.Contains(key))
            {
                // Only the very first key ever stored gets a null BomID. Every later new key gets
                // a fresh Guid, and a repeated key reuses its stored value.
                if (_mfgAndEnterBomIdMapping.Count == 0)
                {
                    _mfgAndEnterBomIdMapping.Add(key, default(Guid?));
                }
                else
                {
                    _mfgAndEnterBomIdMapping.Add(key, Guid.NewGuid());
                }
            }
            BomJoinPartBase part = SetAEBom(dataBom.BomPaths[index], drawingType, packageNo, dataBom, _mfgAndEnterBomIdMapping[key]);
            // Looked up again because SetAEBom can add entries to _mfgAndEnterMapping.
            if (_mfgAndEnterMapping.Keys.Contains(packageNo))
            {
                packageNo = _mfgAndEnterMapping[packageNo];
            }
            if (dataBom.BomPaths.Count > index)
            {
                part.ParentPath = dataBom.BomPaths[index].ParentPath;
                part.ParentPaths = dataBom.BomPaths[index].ParentPaths;
            }
            // Example: path [FM, X, Y] with index 1 becomes [FM, P, X, Y]. index becomes 2, so X
            // gets P as its ParentNumber and the caller's index points at X again.
            dataBom.BomPaths.Insert(index++, part);
            dataBom.BomPaths[index].ParentNumber = packageNo;
            if (!_packageParentInfos.ContainsKey(packageNo))
            {
                var packagePart = new PackagePartEntity() { PartNo = packageNo };
                _packageParentInfos.Add(packageNo, packagePart);
            }
            // Records, per path ID, the package path seen before this package. A parent package
            // name is stored once, however many paths share it.
            _packageParentInfos[packageNo].ParentPartNo.Add(dataBom.ID, lastPackagePath);
            if (!_packageParentInfos[packageNo].ParentPackage.Values.Contains(lastPackage))
            {
                _packageParentInfos[packageNo].ParentPackage.Add(dataBom.ID, lastPackage);
            }
            // DrawingType is overwritten, so the last call for a package decides its value.
            _packageParentInfos[packageNo].DrawingType = drawingType;
            _packageParentInfos[packageNo].Paths.Add(dataBom.ID);
            if (!_packageParentInfos[packageNo].FMNos.Contains(dataBom.CurrentFMNo))
            {
                _packageParentInfos[packageNo].FMNos.Add(dataBom.CurrentFMNo);
            }
            // The next package found on the same path sees this one as its parent and starts with
            // a fresh, empty path list.
            lastPackagePath = new List<Guid>();
            lastPackage = packageNo;
            // The returned entity is the shared record in _packageParentInfos, so changes to it
            // affect every path that uses the package.
            return _packageParentInfos[packageNo];
        }

        /// <summary>
        /// FM层级
        /// </summary>
        /// <param name="fmNo">FM件号</param>
        /// <param name="F3012">优先级</param>
        private BomJoinPartBase GetFMPart(string fmNo, int? F3012)
        {
            // The search goes first by part number and then by F2125, both only among paths whose
            // first entry is an FM part. The first matching path's own entry object is returned.
            var fmBom = _dataBoms.FirstOrDefault(dataBom => dataBom.BomPaths.Count > 0 && dataBom.BomPaths[0].F3000 == fmNo && dataBom.BomPaths[0].DrawingTypeCode == (int)DrawingTypeCode.FM);
            if (fmBom == null)
            {
                fmBom = _dataBoms.FirstOrDefault(dataBom => dataBom.BomPaths.Count > 0 && dataBom.BomPaths[0].F2125 == fmNo && dataBom.BomPaths[0].DrawingTypeCode == (int)DrawingTypeCode.FM);
                if (fmBom == null)
                {
                    // When no path holds the FM part, a detached FM part is built with fmNo as
                    // both numbers and the given priority. It has no parent paths, and its
                    // PartGuid equals its ChildRootGuid.
                    var sourceP = new BomJoinPartBase
                    {                      
                        F3014 = string.Empty,
                        Batch = string.Empty,
                        BomRootGuid = Guid.Empty,
                        DrawingTypeCode = (int)DrawingTypeCode.FM,
                        F3000 = fmNo,
                        F3001 = fmNo,
                        F3003 = string.Empty,
                        F3006 = string.Empty,
                        F3007 = string.Empty,
                        F3008 = string.Empty,
                        F3012 = F3012,
                        F3100 = string.Empty,
                        Qty = "1",
                        OrderId = 999,
                        DesignOrderId = 999,
                        IsOriginalPart = false,
                        ParentNumber = string.Empty,                        
                        ChildRootGuid = Guid.NewGuid()
                    };
                    sourceP.PartGuid = sourceP.ChildRootGuid;
                    sourceP.ParentPaths = new Dictionary<int, List<ParentPathEntity>>();
                    sourceP.ParentPathBomId = new List<object>();
                    return sourceP;
                }
                return fmBom.BomPaths[0];
            }
            return fmBom.BomPaths[0];
        }

        /// <summary>
        /// 其他
        /// </summary>
        private BomJoinPartBase otherFM
        {
            get
            {
                // Each read builds a new "Other" FM part with fresh guids, so two reads never
                // return the same object.
                var sourceP = new BomJoinPartBase
                {                  
                    F3014 = string.Empty,
                    Batch = string.Empty,
                    BomRootGuid = Guid.Empty,
                    DrawingTypeCode = (int)DrawingTypeCode.FM,
                    F3000 = "Other",
                    F3001 = "Other",
                    F3003 = string.Empty,
                    F3006 = string.Empty,
                    F3007 = string.Empty,
                    F3008 = string.Empty,
                    F3012 = 1,
                    F3100 = string.Empty,
                    OrderId = 999,
                    DesignOrderId = 999,
                    IsOriginalPart = true,
                    Qty = "1",
                    ParentNumber = string.Empty,
                    ChildRootGuid = Guid.NewGuid()
                };
                sourceP.PartGuid = sourceP.ChildRootGuid;               
                sourceP.ParentPaths = new Dictionary<int, List<ParentPathEntity>>();
                sourceP.ParentPathBomId = new List<object>();
                return sourceP;
            }
        }

        /// <summary>
        /// 设置错误
        /// </summary>
        /// <param name="dataBom">数据源</param>
        /// <param name="packagePart">打包件</param>
        private void SetPathFMError(EdsBom dataBom, PackagePartEntity packagePart, ErrorType errorType)
        {
            ErrorBom error = new ErrorBom();
            error.ErrorType = errorType;
            error.DrawingTypeCode = packagePart.DrawingType;
            error.PartNo = packagePart.PartNo;
            // Only the two AE and the two FM error types fill PartPath and drop the part from
            // _sourceBoms. Any other type gets just the type, drawing type and part number.
            switch (errorType)
            {
                case ErrorType.E_TWOBYAE:
                case ErrorType.A_TWOBYAE:
                    error.PartPath = packagePart.ParentPackage.Values.ToList();
                    if (_sourceBoms.ContainsKey(packagePart.PartNo))
                    {
                        _sourceBoms.Remove(packagePart.PartNo);
                    }
                    break;
                case ErrorType.E_TWOBYFM:
                case ErrorType.A_TWOBYFM:
                    // PartPath is assigned the package's FMNos list itself, not a copy.
                    error.PartPath = packagePart.FMNos;
                    // The path is moved to the "Other" FM, which matches the part number that
                    // otherFM builds.
                    dataBom.CurrentFMNo = "Other";
                    if (_sourceBoms.ContainsKey(packagePart.PartNo))
                    {
                        _sourceBoms.Remove(packagePart.PartNo);
                    }
                    break;
            }
            dataBom.Errors.Add(error);
        }

        /// <summary>
        /// 将外购件及自制件设置为打包件
        /// </summary>
        /// <param name="bomPath">打包件</param>
        private BomJoinPartBase SetAEBom(BomJoinPartBase bomPath, DrawingTypeCode drawingType, string partNo, EdsBom currentPath, Guid? bomId)
        {
            string tempPartNo;
            BomJoinPartBase newPart = null;
            string loop;
            // tempPartNo is partNo with any loop suffix split off. It is used below for matching
            // by F2125 and as the drawing-number fallback.
            BusinessCommon.TryGet3DLoopName(partNo, out tempPartNo, out loop);
            // A package that was already built is cloned from the cached entry. Fields the cached
            // entry still lacks, such as F3007 and, for A, F3101, are filled in from this path.
            if (_packageIDs.ContainsKey(partNo))
            {
                // A package built before is cloned from its cache entry. The cache fixes below
                // happen after the clone is made.
                newPart = new BomJoinPartBase(_packageIDs[partNo], true);
                if (BusinessCommon.IsEmpty(_packageIDs[partNo].F3007) && !BusinessCommon.IsEmpty(bomPath.F3007))
                {
                    _packageIDs[partNo].F3007 = bomPath.F3007;
                }
                if (newPart.DrawingTypeCode == (int)DrawingTypeCode.A)
                {
                    // Example: the cache is empty and a path brings "M1", so the cache takes "M1".
                    // A later path brings "M2", so F3101 is cleared and DIFFERENTMP is added.
                    // After that, any non-empty value clears it again, so it stays empty.
                    if (BusinessCommon.IsEmpty(_packageIDs[partNo].F3101) && _packageIDs[partNo].EdsTypeChanges.Contains(PartUnStandardType.DIFFERENTMP) == false)
                    {
                        _packageIDs[partNo].F3101 = bomPath.F3101;
                    }
                    else if (!BusinessCommon.IsEmpty(bomPath.F3101) && _packageIDs[partNo].F3101 != bomPath.F3101)
                    {
                        _packageIDs[partNo].F3101 = string.Empty;
                        _packageIDs[partNo].IsEDSTypeChanded = true;
                        if (!_packageIDs[partNo].EdsTypeChanges.Contains(PartUnStandardType.DIFFERENTMP))
                        {
                            _packageIDs[partNo].EdsTypeChanges.Add(PartUnStandardType.DIFFERENTMP);
                        }
                    }
                    _packageIDs[partNo].OriginalAParts.Add(bomPath);
                }
            }
            else
            {
                //外购件
                var sourceBoms = _dataBoms.Where(p => p.BomPaths.Count > 0 && (p.BomPaths[0].F3000 == partNo || (!String.IsNullOrEmpty(p.BomPaths[0].F2125) && p.BomPaths[0].F2125 == tempPartNo))).ToList();
                // A purchased package is one that heads its own path, matched by part number or by
                // F2125 against the suffix-free number. Every matching path is consumed into this
                // single part.
                if (sourceBoms.Count > 0)
                {
                    newPart = new BomJoinPartBase();

                    // Fields come from the first matching path's head entry. The other matches
                    // only contribute children.
                    CommonMethod.EntityChange(sourceBoms[0].BomPaths[0], newPart);
                    foreach (var item in sourceBoms)
                    {
                        item.IsDelete = true;//将源数据标记为删除，后续不用检索
                        if (item.BomPaths.Count > 1)
                        {
                            // Each matching path's second entry becomes a direct child. A child
                            // equal in PartGuid, part number, OrderId and BomID is added only
                            // once.
                            if (newPart.ChildParts.FirstOrDefault(o => o.PartGuid == item.BomPaths[1].PartGuid && o.F3000 == item.BomPaths[1].F3000
                                && o.OrderId == item.BomPaths[1].OrderId && o.BomID == item.BomPaths[1].BomID) == null)
                            {
                                item.BomPaths[1].ParentNumber = partNo;
                                newPart.ChildParts.Add(item.BomPaths[1]);
                            }
                            // The condition reads this path's second entry, and the ContainsKey
                            // test is on the same key as the Add, so a later path adds nothing.
                            if (!String.IsNullOrEmpty(item.BomPaths[1].F2125) && !_mfgAndEnterMapping.ContainsKey(partNo)
                                && item.BomPaths[1].F2125 != item.BomPaths[1].F3000)
                            {
                                _mfgAndEnterMapping.Add(partNo, partNo);
                            }
                        }
                    }
                    // Only A parts keep the F3007, F3101 and F3102 values of the path being
                    // packed. Other types have these cleared.
                    if (newPart.DrawingTypeCode == (int)DrawingTypeCode.A)
                    {
                        newPart.F3007 = bomPath.F3007;
                        newPart.F3101 = bomPath.F3101;
                        newPart.F3102 = bomPath.F3102;
                    }
                    else
                    {
                        newPart.F3100 = null;
                        newPart.F3101 = null;
                        newPart.F3102 = null;
                    }
                    newPart.PartGuid = Guid.NewGuid();
                    newPart.F3000 = partNo;
                    newPart.F3001 = tempPartNo;
                    newPart.IsAdded = true;
                    newPart.Qty = "1";
                    _packageIDs.Add(partNo, newPart);
                }
                else
                {
                    //自制件
                    newPart = new BomJoinPartBase(bomPath, false);
                    // A self-made package is built from the path entry itself, with a new ID. Its
                    // source and identity fields are reset so that it stands as a new package
                    // part.
                    newPart.SetID();
                    newPart.DrawingTypeCode = (int)drawingType;

                    newPart.F3014 = null;
                    newPart.Batch = null;
                    newPart.F2120 = string.Empty;
                    newPart.F2125 = tempPartNo;
                    newPart.F2019 = string.Empty;
                    newPart.F2012 = (int)ItemClass.PACKAGE_spare;
                    newPart.F2050 = string.Empty;
                    newPart.F2052 = string.Empty;
                    newPart.F3000 = partNo;
                    newPart.F2000 = newPart.F3000;
                    newPart.F3012 = 1;
                    // The drawing number is fetched at most once per package and then cached. If
                    // no delegate is set, nothing is fetched or cached, and F3001 is left as built
                    // from bomPath.
                    if (_packageDrawingNos.ContainsKey(partNo))
                    {
                        newPart.F3001 = _packageDrawingNos[partNo];
                    }
                    else
                    {
                        if (GetPackageDrawingNumber != null)
                        {
                            newPart.F3001 = GetPackageDrawingNumber(partNo);
                            // When no drawing number is found, the suffix-free number is used
                            // instead, priority drops to 0, and the part is flagged
                            // DLLFILE_AND_PART_NOFOUND. That fallback is cached like a found
                            // number.
                            if (string.IsNullOrEmpty(newPart.F3001))
                            {
                                newPart.F3001 = tempPartNo;
                                newPart.F3012 = 0;
                                newPart.IsEDSTypeChanded = true;
                                newPart.EdsTypeChanges.Add(PartUnStandardType.DLLFILE_AND_PART_NOFOUND);
                            }
                            _packageDrawingNos.Add(partNo, newPart.F3001);
                        }
                    }
                    newPart.F3007 = bomPath.F3007;
                    if (newPart.DrawingTypeCode == (int)DrawingTypeCode.A)
                    {
                        newPart.F3100 = null;
                        newPart.F3102 = null;
                    }
                    else
                    {
                        newPart.F3100 = null;
                        newPart.F3101 = null;
                        newPart.F3102 = null;
                    }
                    newPart.IsAdded = true;
                    newPart.FinalPartNo = partNo;
                    newPart.OrderId = 0;
                    newPart.BomRootID = Guid.Empty;
                    newPart.BomID = Guid.Empty;
                    newPart.PartSecID = 0;
                    newPart.PartID = 0;
                    newPart.F2125 = partNo;
                    newPart.F2120 = partNo;
                    newPart.ChildRootGuid = Guid.NewGuid();
                    newPart.PartGuid = newPart.ChildRootGuid;
                    newPart.Qty = "1";
                    _packageIDs.Add(partNo, newPart);
                }
                // Both new branches record the originating path entry. Cloned packages record
                // theirs in the A branch only.
                _packageIDs[partNo].OriginalAParts.Add(bomPath);
            }

            // For a newly built package, newPart is the same object stored in _packageIDs, so
            // these settings, including this call's BomID, also land on the cached entry. Clones
            // get their own BomID per call.
            newPart.F3008 = null;
            newPart.F3006 = null;
            newPart.F3003 = null;
            newPart.OrderId = 1900;
            newPart.DesignOrderId = 1900;
            newPart.IsOriginalPart = false;
            newPart.CurrentDataBom = currentPath;
            newPart.BomID = bomId;
            return newPart;
        }

    }
}
