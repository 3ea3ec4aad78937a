/*
 * Converts a design BOM into package-oriented BOM paths held in _dataBoms, and records conversion
 * problems in ConvertErrors. MakeDataBoms builds the paths from the root, and the text it leaves
 * in the builder is logged. Each non-FM path is then matched against _baseBoms by the drawing type
 * of its first row, and its package fields are pushed up through SetParentPackage. Next,
 * _packageParentInfos is checked for packages that sit under several FMs or several parents, and
 * parts are marked for deletion. Each path then gets its FM row at the head, quantities are
 * multiplied down the path, and numbered packages are split into extra paths. Last, unstandard
 * children are flagged and looped paths that share an FM, a parent, a child and a loop name are
 * merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;

namespace Jalnovik.EDS.ConvertToPackage
{
    public partial class BomChange
    {
        #region 业务方法
        /// <summary>
        /// Throws before changing any state when _baseBoms is null or empty, or when _rootGuid has
        /// no value. After those checks it rewrites the shared fields _allFm, _packageIDs,
        /// _dataBoms, _sourceBoms, _deletePackages, _deletePartNoAEs, ConvertErrors and
        /// IsOtherHasChild. "Other" is added to _packageIDs with Add, so a second call on the same
        /// instance reaches that Add with the key already present.
        /// </summary>
        public void MakeBomChanges()
        {
            if (_baseBoms == null || _baseBoms.Count == 0)
            {
                throw new Exception("传入的转换数据为空,不进行转换操作");
            }
            if (!_rootGuid.HasValue)
            {
                throw new Exception("没有传入根Guid,不进行转换操作");
            }

            _allFm.Add("Other");
            _packageIDs.Add("Other", this.otherFM);

            // After MakeDataBoms, the builder holds the design BOM text that is logged here. A
            // root with no rows gives no paths.
            _dataBoms = MakeDataBoms(new EdsBom(), _rootGuid.Value, false, 1, 0) ?? new List<EdsBom>();

            _designBomData = _stringBuilder.ToString();
            
             WritingLog(_designBomData, LogType.DesignBomData);
            // 记录修改过父件的Part path
            List<string> pathList = new List<string>();
            // 设计BOM转换处理

            foreach (EdsBom dataBom in _dataBoms.Where(dataBom => dataBom.IsFMAndPBODS == false))
            {
                // The drawing type of the first row picks which _baseBoms field is compared with
                // that row's F3000 or F2125: EC uses F3121, E uses F3008, WS uses F3120 and A uses
                // F3006. When PackageProcessing returns true, the path skips the rest of this loop
                // body, including the "Other" fallback and the SetParentPackage calls.
                if (dataBom.BomPaths.Count >= 1 && dataBom.BomPaths[0].DrawingTypeCode == (int)DrawingTypeCode.EC)
                {
                    if(this.PackageProcessing(pathList, dataBom))
                        continue;
                    // ETOPOM
                    List<BomJoinPartBase> packagedRows = _baseBoms.Where(o =>
                        o.F3121 == dataBom.BomPaths[0].F3000 ||
                        o.F3121 == dataBom.BomPaths[0].F2125).ToList();

                    if (packagedRows.Count > 0)
                    {
                        dataBom.IsDelete = true;
                        continue;
                    }
                    else
                    {
                        BomJoinPartBase fm = packagedRows.FirstOrDefault(o => !BusinessCommon.IsEmpty(o.F3007));
                        if (fm != null)
                        {
                            dataBom.BomPaths[0].F3006 = fm.F3006;
                            dataBom.BomPaths[0].F3120 = fm.F3120;
                            dataBom.BomPaths[0].F3008 = fm.F3008;
                            dataBom.BomPaths[0].F3121 = dataBom.BomPaths[0].F3012 == 0 && !string.IsNullOrEmpty(dataBom.BomPaths[0].F2125) ? dataBom.BomPaths[0].F2125 : dataBom.BomPaths[0].F3000;
                            dataBom.BomPaths[0].F3007 = fm.F3007;
                            dataBom.CurrentFMNo = dataBom.BomPaths[0].F3007;
                            dataBom.IsDelete = true;
                        }
                    }
                }
                else if (dataBom.BomPaths.Count >= 1 && dataBom.BomPaths[0].DrawingTypeCode == (int)DrawingTypeCode.E)
                {
                    if (this.PackageProcessing(pathList, dataBom))
                        continue;
                    // WSTOP
                    List<BomJoinPartBase> packagedRows = _baseBoms.Where(o =>
                        o.F3008 == dataBom.BomPaths[0].F3000 ||
                        o.F3008 == dataBom.BomPaths[0].F2125).ToList();

                    if (packagedRows.Count > 0)
                    {
                        dataBom.IsDelete = true;
                        continue;
                    }
                    else
                    {
                        BomJoinPartBase fm = packagedRows.FirstOrDefault(o => !BusinessCommon.IsEmpty(o.F3007));
                        if (fm != null)
                        {
                            dataBom.BomPaths[0].F3006 = fm.F3006;
                            dataBom.BomPaths[0].F3120 = fm.F3120;
                            dataBom.BomPaths[0].F3121 = fm.F3121;
                            dataBom.BomPaths[0].F3008 = dataBom.BomPaths[0].F3012 == 0 && !string.IsNullOrEmpty(dataBom.BomPaths[0].F2125) ? dataBom.BomPaths[0].F2125 : dataBom.BomPaths[0].F3000;
                            dataBom.BomPaths[0].F3007 = fm.F3007;
                            dataBom.CurrentFMNo = dataBom.BomPaths[0].F3007;
                            dataBom.IsDelete = true;
                        }
                    }
                }
                else if (dataBom.BomPaths.Count >= 1 && dataBom.BomPaths[0].DrawingTypeCode == (int)DrawingTypeCode.WS)
                {
                    if (this.PackageProcessing(pathList, dataBom))
                        continue;
                    // WSTOE
                    List<BomJoinPartBase> packagedRows = _baseBoms.Where(o =>
                        o.F3120 == dataBom.BomPaths[0].F3000 ||
                        o.F3120 == dataBom.BomPaths[0].F2125).ToList();
                    if (packagedRows.Count > 0)
                    {
                        dataBom.IsDelete = true;
                        continue;
                    }
                    else
                    {
                        BomJoinPartBase fm = packagedRows.FirstOrDefault(o => !BusinessCommon.IsEmpty(o.F3007));
                        if (fm != null)
                        {
                            dataBom.BomPaths[0].F3006 = fm.F3006;
                            dataBom.BomPaths[0].F3008 = fm.F3008;
                            dataBom.BomPaths[0].F3121 = fm.F3121;
                            dataBom.BomPaths[0].F3120 = dataBom.BomPaths[0].F3012 == 0 && !string.IsNullOrEmpty(dataBom.BomPaths[0].F2125) ? dataBom.BomPaths[0].F2125 : dataBom.BomPaths[0].F3000;
                            dataBom.BomPaths[0].F3007 = fm.F3007;
                            dataBom.CurrentFMNo = dataBom.BomPaths[0].F3007;
                            dataBom.IsDelete = true;
                        }
                    }
                }
                else if (dataBom.BomPaths.Count >= 1 && dataBom.BomPaths[0].DrawingTypeCode == (int)DrawingTypeCode.A)
                {
                    if (this.PackageProcessing(pathList, dataBom)) continue;
                    // ATOWS
                    List<BomJoinPartBase> packagedRows = _baseBoms.Where(o =>
                        o.F3006 == dataBom.BomPaths[0].F3000 ||
                        o.F3006 == dataBom.BomPaths[0].F2125).ToList();
                    if (packagedRows.Count > 0)
                    {
                        dataBom.IsDelete = true;
                        continue;
                    }
                    else
                    {
                        BomJoinPartBase fm = packagedRows.FirstOrDefault(o => !BusinessCommon.IsEmpty(o.F3007));
                        if (fm != null)
                        {
                            dataBom.BomPaths[0].F3120 = fm.F3120;
                            dataBom.BomPaths[0].F3008 = fm.F3008;
                            dataBom.BomPaths[0].F3121 = fm.F3121;
                            dataBom.BomPaths[0].F3006 = dataBom.BomPaths[0].F3012 == 0 && !string.IsNullOrEmpty(dataBom.BomPaths[0].F2125) ? dataBom.BomPaths[0].F2125 : dataBom.BomPaths[0].F3000;
                            dataBom.BomPaths[0].F3007 = fm.F3007;
                            dataBom.CurrentFMNo = dataBom.BomPaths[0].F3007;
                            dataBom.IsDelete = true;
                        }
                    }
                }

                // A path still without an FM number goes under "Other" and yields an FM_HASNONE
                // error. The name shown is the last row's F3000, followed by "(F3006,F3007,F3008)"
                // when any of those is set. For example, it gives "P1(A1,,)" when only F3006 is
                // "A1" and the other two are null or empty.
                if (BusinessCommon.IsEmpty(dataBom.CurrentFMNo))
                {
                    string partName = dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3000;
                    if (!BusinessCommon.IsEmpty(dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3006) || 
                        !BusinessCommon.IsEmpty(dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3008) || 
                        !BusinessCommon.IsEmpty(dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3007))
                    {
                        partName = partName + "(" + dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3006 + "," +
                            dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3007 + "," +
                            dataBom.BomPaths[dataBom.BomPaths.Count - 1].F3008 + ")";
                    }

                    dataBom.CurrentFMNo = "Other";
                    ErrorBom error = new ErrorBom();
                    error.DrawingTypeCode = DrawingTypeCode.FM;
                    error.ErrorType = ErrorType.FM_HASNONE;
                    List<string> aEorE = new List<string>();
                    // The error path lists the parent part numbers of the last row, level by level
                    // in the key order of ParentPaths, and then partName.
                    foreach (int level in dataBom.BomPaths[dataBom.BomPaths.Count - 1].ParentPaths.Keys)
                    {
                        aEorE.AddRange(dataBom.BomPaths[dataBom.BomPaths.Count - 1].ParentPaths[level].Select(p => p.PartNo));
                    }
                    error.PartPath = aEorE;
                    error.PartPath.Add(partName);
                    // The error is recorded only when the path has a single row, or when its
                    // second row's F3000 is not "MRODS" in a case-insensitive, current-culture
                    // comparison. Either way, the path has already moved to "Other".
                    if (dataBom.BomPaths.Count <= 1 || !"MRODS".Equals(dataBom.BomPaths[1].F3000, StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.ConvertErrors.Add(error);
                    }
                }
                // currentFmNo, parentIds and the loop index i are passed by ref to
                // SetParentPackage, so a call can change the FM number, move the loop position and
                // read the Guids collected so far. parentIds gathers the PartGuid of each
                // non-deleted row, in path order.
                string currentFmNo = dataBom.CurrentFMNo;
                List<Guid> parentIds = new List<Guid>();
                for (int i = 0; i < dataBom.BomPaths.Count; i++)
         
                {
                    BomJoinPartBase childPart = dataBom.BomPaths[i];
                    childPart.CurrentDataBom = dataBom;
                    // A row whose ID is a key in _deletePartNos is flagged deleted and left out of
                    // parentIds. When its package type from F3100 and F3007 is Number, an
                    // FM_TWOBYNUMBER error is also logged, carrying the parent path of the last
                    // row.
                    if (_deletePartNos.ContainsKey(childPart.ID))
                    {
                        childPart.IsDeleted = true;
                        if (BusinessCommon.GetPackageType(childPart.F3100, childPart.F3007) == PackageIdentityType.Number)
                        {
                            ErrorBom error = new ErrorBom();
                            error.DrawingTypeCode = DrawingTypeCode.Part;
                            error.ErrorType = ErrorType.FM_TWOBYNUMBER;
                            error.PartNo = childPart.F3000;
                            List<string> aEorE = new List<string>();
                            foreach (int level in dataBom.BomPaths[dataBom.BomPaths.Count - 1].ParentPaths.Keys)
                            {
                                aEorE.AddRange(dataBom.BomPaths[dataBom.BomPaths.Count - 1].ParentPaths[level].Select(p => p.PartNo));
                            }
                            error.PartPath = aEorE;
                            this.ConvertErrors.Add(error);
                        }
                    }
                    else
                    {
                        // The four package fields are checked in a fixed order: A from F3006, WS
                        // from F3120, E from F3008, then EC from F3121. Each field that is not
                        // empty triggers its own SetParentPackage call.
                        if (!BusinessCommon.IsEmpty(childPart.F3006))
                        {
                            SetParentPackage(childPart.F3006, dataBom, DrawingTypeCode.A, ref i, ref currentFmNo, ref parentIds);
                        }
                        if (!BusinessCommon.IsEmpty(childPart.F3120))
                        {
                            SetParentPackage(childPart.F3120, dataBom, DrawingTypeCode.WS, ref i, ref currentFmNo, ref parentIds);
                        }
                        if (!BusinessCommon.IsEmpty(childPart.F3008))
                        {
                            SetParentPackage(childPart.F3008, dataBom, DrawingTypeCode.E, ref i, ref currentFmNo, ref parentIds);
                        }
                        if (!BusinessCommon.IsEmpty(childPart.F3121))
                        {
                            SetParentPackage(childPart.F3121, dataBom, DrawingTypeCode.EC, ref i, ref currentFmNo, ref parentIds);
                        }
                        parentIds.Add(childPart.PartGuid);
                    }

                }
            }
            // Drops the paths that the first loop flagged for deletion.
            _dataBoms = _dataBoms.Where(p => !p.IsDelete).ToList();

            // 担当总成统计 begin
            // PET转换不做零件清算
            if (!_PETStandardRun)
            {
                var achargebackParts = _dataBoms.Where(p => !this._allFm.Contains(p.CurrentFMNo));
                foreach (var item in achargebackParts)
                {
                    item.IsDelete = true;
                }

                foreach (var fm in achargebackParts.Select(p => p.CurrentFMNo).Distinct())
                {
                    // For each such FM that has an entry in _ignorePartList, the quantity recorded
                    // per part number is subtracted from _sourceBoms. For example, 5 minus 2
                    // leaves 3. Part numbers that are absent from _sourceBoms are skipped.
                    if (_ignorePartList.ContainsKey(fm))
                    {
                        // 已经转换到了
                        foreach (string partNo in _ignorePartList[fm].Keys)
                        {
                            if (_sourceBoms.ContainsKey(partNo))
                            {
                                _sourceBoms[partNo] -= _ignorePartList[fm][partNo];
                            }
                        }

                    }
                }
            }
            #region 处理父件A在多个FM下的包
            // 处理父件A在多个FM下的包
            foreach (string packageNo in _packageParentInfos.Keys)
            {
                // A package recorded under anything other than exactly one FM number, whether zero
                // or several, is queued in _deletePackages. It is reported as A_TWOBYFM with its
                // FM numbers as the path, and its entry is removed from _sourceBoms.
                if (_packageParentInfos[packageNo].FMNos.Count != 1)
                {
                    _deletePackages.Add(packageNo);

                    ErrorBom error = new ErrorBom();
                    error.DrawingTypeCode = DrawingTypeCode.A;
                    error.ErrorType = ErrorType.A_TWOBYFM;
                    error.PartNo = packageNo;
                    error.PartPath = _packageParentInfos[packageNo].FMNos;
                    this.ConvertErrors.Add(error);
                    // 删除原始BOM
                    if (_sourceBoms.ContainsKey(packageNo))
                    {
                        _sourceBoms.Remove(packageNo);
                    }
                }
                else // 处理A在包FM下，但是父件层级不同
                {
                    // Walks up from the package, at most 10 steps, to the value of the first
                    // ParentPackage entry each time. The walk stops at a number missing from
                    // _packageParentInfos or at an FM entry. AorE is set when a level of type A,
                    // E, WS or EC has more than one distinct parent entry.
                    string parentNo = packageNo;
                    bool AorE = false;

                    for (int i = 1; i <= 10 && _packageParentInfos.ContainsKey(parentNo) && !AorE && _packageParentInfos[parentNo].DrawingType != DrawingTypeCode.FM; i++)
                    {
                        if (_packageParentInfos[parentNo].ParentPackage.Distinct().Count() > 1)
                        {
                            if (_packageParentInfos[parentNo].DrawingType == DrawingTypeCode.A
                                || _packageParentInfos[parentNo].DrawingType == DrawingTypeCode.E
                                || _packageParentInfos[parentNo].DrawingType == DrawingTypeCode.WS
                                || _packageParentInfos[parentNo].DrawingType == DrawingTypeCode.EC)
                            {
                                AorE = true;
                                break;
                            }
                        }
                        KeyValuePair<int, string> keyValue = _packageParentInfos[parentNo].ParentPackage.FirstOrDefault();
                        parentNo = keyValue.Value;
                    }
                    if (AorE && !_deletePackages.Contains(packageNo))
                    {
                        // Paths whose ID is a key of this package's ParentPackage get
                        // SetPathFMError with A_TWOBYAE. The error's path comes from the
                        // ParentPackage values of the level where the walk stopped, not
                        // necessarily from the package itself.
                        _dataBoms.Where(p => _packageParentInfos[packageNo].ParentPackage.ContainsKey(p.ID)).ToList().ForEach(p =>
                        {
                            SetPathFMError(p, _packageParentInfos[packageNo], ErrorType.A_TWOBYAE);
                        });

                        ErrorBom error = new ErrorBom();
                        error.DrawingTypeCode = DrawingTypeCode.A;
                        error.ErrorType = ErrorType.A_TWOBYAE;

                        error.PartNo = packageNo;
                        error.PartPath = _packageParentInfos[parentNo].ParentPackage.Values.ToList();
                        this.ConvertErrors.Add(error);
                        _deletePackages.Add(packageNo);
                    }
                    else // 删除真实父件A与FM之间所有相同A对应不同F的情况
                    {
                        // This finds the first position where the recorded parent-ID lists of the
                        // package differ. The shared prefix is kept and everything after it is
                        // queued for deletion. For example, lists [a,b,c] and [a,d,c] share one
                        // leading entry, so sharedCount is 1 and [b,c] and [d,c] are deleted.
                        int count = _packageParentInfos[packageNo].ParentPartNo.Values.Min(p => p.Count);
                        int sharedCount = 0;
                        bool isDifferent = false;
                        for (; sharedCount < count; sharedCount++)
                        {
                            Guid? firstId = null;
                            foreach (List<Guid> gs in _packageParentInfos[packageNo].ParentPartNo.Values)
                            {
                                if (firstId == null)
                                {
                                    firstId = gs[sharedCount];
                                }
                                else if (firstId != gs[sharedCount])
                                {
                                    isDifferent = true;
                                    break;
                                }

                            }
                            if (isDifferent)
                            {
                                break;
                            }
                        }
                        foreach (KeyValuePair<int, List<Guid>> keyValue in _packageParentInfos[packageNo].ParentPartNo)
                        {
                            keyValue.Value.RemoveRange(0, sharedCount);
                            _deletePartNoAEs.AddRange(keyValue.Value);
                        }

                    }
                }

            }
            _deletePartNoAEs = _deletePartNoAEs.Distinct().ToList();
            #endregion


            #region 处理子件全是MP的情况
            foreach (string fm in _packageIDs.Keys)
            {
                // For A-type FM entries whose EdsTypeChanges hold no DIFFERENTMP, F3101 is cleared
                // on every row of OriginalAParts.
                if (_packageIDs[fm].DrawingTypeCode == (int)DrawingTypeCode.A)
                {
                    bool haveNot_MP = _packageIDs[fm].EdsTypeChanges.Count(p => p == PartUnStandardType.DIFFERENTMP) > 0;
                    if (!haveNot_MP)
                    {
                        foreach (BomJoinPartBase part in _packageIDs[fm].OriginalAParts)
                        {
                            if (!haveNot_MP)
                            {
                                part.F3101 = string.Empty;
                            }
                        }
                    }
                }
            }
            #endregion
            #region 加入FM包/删除没有父的零件

            foreach (EdsBom dataBom in _dataBoms)
            {
                // A non-"Other" FM that is missing from _packageIDs gets registered. FM-and-PBODS
                // paths wrap their own first row, and other paths load the row through
                // GetFMPart(no, 1). An FM-and-PBODS path whose FM already exists replaces that
                // entry with its first row, so the last such path wins.
                if (dataBom.CurrentFMNo != "Other")
                {
                    if (!_packageIDs.ContainsKey(dataBom.CurrentFMNo)) // 加入FM包解析
                    {
                        if (!dataBom.IsFMAndPBODS)
                        {
                            _packageIDs.Add(dataBom.CurrentFMNo, GetFMPart(dataBom.CurrentFMNo, 1));
                        }
                        else
                        {
                            _packageIDs.Add(dataBom.CurrentFMNo, new BomJoinPartBase(dataBom.BomPaths[0], false));
                        }
                    }
                    else
                    {
                        if (dataBom.IsFMAndPBODS)
                        {
                            _packageIDs[dataBom.CurrentFMNo] = new BomJoinPartBase(dataBom.BomPaths[0], true);
                        }
                    }
                }
                // Flags two kinds of rows for removal in the quantity loop below: rows whose Guid
                // is in _deletePartNoAEs, and added rows whose F3000 is a package in
                // _deletePackages.
                if (!dataBom.IsFMAndPBODS)
                {
                  
                    for (int i = 0; i < dataBom.BomPaths.Count; i++)
                    {
                        BomJoinPartBase part = dataBom.BomPaths[i];
                        
                        if (_deletePartNoAEs.Contains(part.PartGuid))
                        {
                            part.IsDeleted = true;
                        }
                        else if (part.IsAdded && this._deletePackages.Contains(part.F3000))
                        {
                            part.IsDeleted = true;
                        }
                    }
                }
            }
            #endregion

            #region 设计BOM码化F的克数,打包A克数转换

            // New paths for numbered packages are collected in asBoms and appended after the loop.
            // This keeps _dataBoms from changing while foreach enumerates it.
            List<EdsBom> asBoms = new List<EdsBom>();
      
            foreach (EdsBom dataBom in _dataBoms)
            {
                if (dataBom.IsFMAndPBODS)
                {
                  
                    continue;
                }
                // 克数
                double gram = 1;
                List<BomJoinPartBase> Fs = new List<BomJoinPartBase>();
                string fmNo = dataBom.CurrentFMNo;
                // The index is advanced by hand. Removing a row leaves i unchanged, so the next
                // row shifts into the same position.
                for (int i = 0; i < dataBom.BomPaths.Count;)
                {
                    BomJoinPartBase part = dataBom.BomPaths[i];
                    // 修改FM为Part
                    if (i == 0)
                    {
                        BomJoinPartBase fmPart = _packageIDs[dataBom.CurrentFMNo];
                        fmPart.IsOriginalPart = false;
                        // At index 0 the FM row is placed at the head. It is inserted before the
                        // first row when part packing is on or the first row is A, E, WS or EC;
                        // otherwise it replaces the first row. For example, [A1, P1] becomes [FM,
                        // A1, P1], and A1 is then handled as an ordinary row at index 1.
                        if (_isPartPacking
                            || dataBom.BomPaths[i].DrawingTypeCode == (int)DrawingTypeCode.A
                            || dataBom.BomPaths[i].DrawingTypeCode == (int)DrawingTypeCode.E
                            || dataBom.BomPaths[i].DrawingTypeCode == (int)DrawingTypeCode.WS
                            || dataBom.BomPaths[i].DrawingTypeCode == (int)DrawingTypeCode.EC)
                        {
                            dataBom.BomPaths.Insert(0, new BomJoinPartBase(fmPart,true));
                        }
                        else
                        {
                            dataBom.BomPaths[i] = new BomJoinPartBase(fmPart,true);
                        }
                        i++;
                        continue;
                    }
                    // 因为在FM包之上插入了一个偶阶处理项 此判断对于分包的做偶阶的要注意 不然次层的parent会出错
                    if (i == 1)
                    {
                        // The row directly under the FM row takes the FM number as its
                        // ParentNumber.
                        part.ParentNumber = dataBom.CurrentFMNo;
                    }
                    // gram multiplies the GetQty values of non-added rows, including deleted rows
                    // and rows whose type is in _drawingTypeCode, until the next row outside those
                    // receives the product. For example, with quantities 2 (deleted), 3 (type
                    // listed) and 4, the row with quantity 4 gets 24, and gram resets to 1.
                    if (!part.IsAdded)
                    {
                        gram *= BusinessCommon.GetQty(part.Qty);
                    }
                    if (part.IsDeleted)
                    {
                        dataBom.BomPaths.RemoveAt(i);
                        continue;
                    }
                    if (_drawingTypeCode.Contains(dataBom.BomPaths[i].DrawingTypeCode))
                    {
                        i++;
                        continue;
                    }
                    part.Qty = gram.ToString(CommonMethod.QTYFORMAT);
                    gram = 1;
                    i++;

                    // Once a numbered package has been found in this path, every later kept row is
                    // copied into Fs.
                    if (Fs.Count != 0)
                    {
                        BomJoinPartBase fBomJoinPartBase = new BomJoinPartBase(part, true);

                        Fs.Add(fBomJoinPartBase);
                        continue;
                    }
                    // The first row whose package type is Number starts Fs. Its copy takes its Qty
                    // from GetNQty(F3100), and fmNo switches to that row's F3007 when F3007 is
                    // set.
                    if (BusinessCommon.GetPackageType(part.F3100, part.F3007) == PackageIdentityType.Number)
                    {
                        BomJoinPartBase fBomJoinPartBase = new BomJoinPartBase(part, true);
                        fBomJoinPartBase.Qty = BusinessCommon.GetNQty(part.F3100).ToString(CommonMethod.QTYFORMAT);
                        fmNo = BusinessCommon.IsEmpty(part.F3007) ? fmNo : part.F3007;
                        Fs.Add(fBomJoinPartBase);
                    }
                }
                // Fs becomes an extra path headed by the FM row for fmNo. That row is a copy of
                // the existing _packageIDs entry, or is loaded with GetFMPart and registered. The
                // extra path is marked IsHavePackagePart, and the source path stays in _dataBoms.
                if (Fs.Count != 0)
                {
                    BomJoinPartBase fm = null;
                    if (_packageIDs.ContainsKey(fmNo))
                    {
                        fm = new BomJoinPartBase(_packageIDs[fmNo], true);
                    }
                    else
                    {
                        fm = GetFMPart(fmNo, 1);
                        _packageIDs.Add(fmNo, fm);
                    }
                    Fs.Insert(0, fm);
                    EdsBom mbom = new EdsBom();
                    mbom.BomPaths = Fs;
                    mbom.IsFMAndPBODS = false;
                    mbom.IsHavePackagePart = true;
                    asBoms.Add(mbom);
                }


            }
            _dataBoms.AddRange(asBoms);
            // 添加AE对应Part数据
            List<Guid> datas = new List<Guid>();
            // Each path is scanned from its last row toward index 1. Once a row with F3012 equal
            // to 0 is met, every row above it, stopping before index 0, goes into datas. For
            // example, in [FM, A, B, C] with C.F3012 == 0, B and A are collected but C is not.
            foreach (EdsBom dataBom in _dataBoms)
            {
                bool isFind = false;
                for (int i = dataBom.BomPaths.Count - 1; i > 0; i--)
                {
                    BomJoinPartBase part = dataBom.BomPaths[i];
                    if (isFind)
                    {
                        datas.Add(part.PartGuid);
                        continue;
                    }
                    
                    if (part.F3012 == 0)
                    {
                        isFind = true;
                    }
                }
            }

            // Collected Guids are flagged with IsEDSTypeChanded, and UNSTANDARD_CHILD is added to
            // them once. Each path is scanned upward from its end and stops at the first row whose
            // type is in UnstandardChildStopLevel. Matching is by Guid, so a row is flagged in
            // every path where it appears.
            foreach (EdsBom dataBom in _dataBoms)
            {
                for (int i = dataBom.BomPaths.Count - 1; i > 0; i--)
                {
                    if (this.UnstandardChildStopLevel.Contains(dataBom.BomPaths[i].DrawingTypeCode))
                    {
                        break;
                    }
                    if (datas.Contains(dataBom.BomPaths[i].PartGuid))
                    {
                        dataBom.BomPaths[i].IsEDSTypeChanded = true;
                        if (!dataBom.BomPaths[i].EdsTypeChanges.Contains(PartUnStandardType.UNSTANDARD_CHILD))
                        {
                            dataBom.BomPaths[i].EdsTypeChanges.Add(PartUnStandardType.UNSTANDARD_CHILD);
                        }
                    }
                }
            }
            #endregion
    
            #region Part合并
            // 第一层Part
            List<EdsBom> lessPart = new List<EdsBom>();

            foreach (EdsBom dataBom in _dataBoms)
            {
                // IsOtherHasChild is set when any path present at this point is under "Other".
                if(dataBom.CurrentFMNo == "Other")
                {
                    this.IsOtherHasChild = true;
                }
                // A looped path with at least two rows merges with a kept path only when both have
                // the same FM row Guid and IsSamePath accepts their second rows' ParentPathBomId.
                // Their second rows must also share PartGuid, OrderId, F3000 and BomID, and the
                // two paths must share the loop name.
                if (!BusinessCommon.IsEmpty(dataBom.LoopName) && dataBom.BomPaths.Count > 1)
                {
                    // 已合并零件 不运用ismerged的编码 要严格限制同一个环内的子件编号相同且零件编号相同 才合并
                    EdsBom merBom = lessPart.FirstOrDefault(o => o.BomPaths.Count > 1
                        && o.BomPaths[0].PartGuid == dataBom.BomPaths[0].PartGuid && this.IsSamePath(o.BomPaths[1].ParentPathBomId, dataBom.BomPaths[1].ParentPathBomId)
                        && o.BomPaths[1].PartGuid == dataBom.BomPaths[1].PartGuid
                        && o.BomPaths[1].OrderId == dataBom.BomPaths[1].OrderId
                        && o.BomPaths[1].F3000 == dataBom.BomPaths[1].F3000
                        && o.LoopName == dataBom.LoopName
                        && o.BomPaths[1].BomID == dataBom.BomPaths[1].BomID);

                    // The first path for a key is kept, and its second row goes into
                    // _alreadyMerged unless a row with that F3000 is already there. SetChildPart
                    // is applied from index 2, and then every row from index 2 on is removed. For
                    // example, a 5-row path runs the removal 3 times and ends as [FM, row].
                    if (merBom == null)
                    {

                        lessPart.Add(dataBom);
                        if (!_alreadyMerged.Exists(p => p.F3000 == dataBom[1].F3000))
                        {
                            _alreadyMerged.Add(dataBom.BomPaths[1]);
                        }
                        // 删除碰撞到的Qty和子件码化 只是用到了比对的零件会强制写入F
                        if (dataBom.BomPaths.Count > 2)
                        {
                            this.SetChildPart(dataBom.BomPaths[1], dataBom.BomPaths, 2);
               
                            for (int p = dataBom.BomPaths.Count, i = 2; i < p; i++)
                            {
                                dataBom.BomPaths.Remove(dataBom.BomPaths[2]);
                            }
                        }
                    }
                    else
                    {
                        // 修改子件克数
                        if (dataBom.BomPaths.Count > 2)
                        {
                            // 设计采用父件的子件为零件的编码化F来进行处理
                            this.SetChildPart(merBom.BomPaths[1], dataBom.BomPaths,  2);
                            
                        }
                        // A matching path is folded into the kept one: SetChildPart gets the kept
                        // path's second row together with this path's rows from index 2. This path
                        // is then flagged and dropped by the filter below.
                        dataBom.IsDelete = true;

                    }

                }
            }

            // 此步骤需要存在一个问题，如果子件是多个EDS项来多个零件拼装的产品，则父件可能会发生转换不正确，只有转换后的数据使用才会存在问题，此时建议建议路线

            _dataBoms = _dataBoms.Where(p => !p.IsDelete).ToList();

            // 处理环中的纯其他环比
            List<EdsBom> loopParts = new List<EdsBom>();
            // For looped paths whose second row is A or E, the first path per second-row F3000
            // that IsSamePart accepts goes into loopParts. Each later match is replaced in
            // _dataBoms by new EdsBom(merBom), whose second row then takes this path's ID and
            // BomID.
            for (int i = 0; i < _dataBoms.Count(); i++)
            {
                if (!BusinessCommon.IsEmpty(_dataBoms[i].LoopName) && _dataBoms[i].BomPaths.Count > 1)
                {
                    if (_dataBoms[i].BomPaths[1].DrawingTypeCode == (int)DrawingTypeCode.A ||
                    _dataBoms[i].BomPaths[1].DrawingTypeCode == (int)DrawingTypeCode.E)
                    {
                        EdsBom merBom = loopParts.FirstOrDefault(o => o != null && o.BomPaths.Count > 1 && o.BomPaths[1].F3000 == _dataBoms[i].BomPaths[1].F3000
                            && this.IsSamePart(o.BomPaths[1], _dataBoms[i].BomPaths[1]));

                        if (merBom == null)
                        {
                            loopParts.Add(_dataBoms[i]);
                        }
                        else
                        {
                            EdsBom dataBom = new EdsBom(merBom);
                            dataBom.BomPaths[1].ID = _dataBoms[i].BomPaths[1].ID;
                            dataBom.BomPaths[1].BomID = _dataBoms[i].BomPaths[1].BomID;
                            _dataBoms[i] = dataBom;
                        }
                    }
                }

            }
            #endregion
            
        }
        public void MakeBomChanges(bool isPartPacking)
        {
            _isPartPacking = isPartPacking;
            MakeBomChanges();
        }
        #endregion
    }
}
