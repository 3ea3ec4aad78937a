/*
 * Builds the manufacturing BOM tree from the flat list of paths in _dataBoms and then reshapes it.
 * ToBomEntities attaches path nodes level by level under a root and merges matching siblings. When
 * EdsDbPropertys is set it then runs SetMergeGuid and Merge3DPart. When asked, it splits packages
 * using the FMPackageSplit list, and it ends by sorting and verifying the tree. PackageProcessing
 * and SetChildPart are separate helpers that fold paths sharing a head node or a node sequence
 * into one tree. ShowBomData and Recursive dump the tree as text, and WritingLog writes that text
 * to per-contract log files at each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.ServiceModel;
using System.IO;

namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// BOM转换
    /// </summary>
    public partial class BomChange
    {
        /// <summary>
        /// 包路径处理
        /// </summary>
        /// <param name="alreadPackagePartList">已经处理的包SL_TYPEPACKAGE</param>
        /// <param name="dataBom">包路径</param>
        /// <returns>表示是否已经包含</returns>
        private bool PackageProcessing(List<string> alreadPackagePartList, EdsBom dataBom)
        {
            // Returns true for a path already marked deleted, so the caller treats it as handled
            // and skips it.
            if (dataBom.IsDelete) //已经删除的SL_TYPEPACKAGE不予理会
            {
                return true;
            }

            // The first path seen for a given head part number claims it; a later path with the
            // same head is marked deleted and reported as already contained. Precondition: dataBom
            // has at least one path node, as BomPaths[0] is read.
            if (!alreadPackagePartList.Contains(dataBom.BomPaths[0].F3000))
            {
                alreadPackagePartList.Add(dataBom.BomPaths[0].F3000);
            }
            else
            {
                dataBom.IsDelete = true;
                return true;
            }

            // Gathers every path in _dataBoms whose head has the same part number, dataBom itself
            // included, so that their second nodes can be folded under one head.
            var sameHeadPaths = _dataBoms.Where(p => p.BomPaths.Count > 0 && p.BomPaths[0].F3000 == dataBom.BomPaths[0].F3000).ToList();
            foreach (var dataBomSameHeadPath in sameHeadPaths)
            {
                // Each such path is marked deleted. Its second node is added to dataBom's head
                // children unless a child with the same PartGuid, F3000, BomID and OrderId is
                // already there, so duplicates collapse to one entry.
                dataBomSameHeadPath.IsDelete = true;
                if(dataBomSameHeadPath.BomPaths.Count >1 && dataBom.BomPaths[0].ChildParts.FirstOrDefault(o=> o.PartGuid == dataBomSameHeadPath.BomPaths[1].PartGuid && o.F3000 == dataBomSameHeadPath.BomPaths[1].F3000 && o.BomID == dataBomSameHeadPath.BomPaths[1].BomID && o.OrderId == dataBomSameHeadPath.BomPaths[1].OrderId) == null )
                {
                    dataBom.BomPaths[0].ChildParts.Add(dataBomSameHeadPath.BomPaths[1]);
                }
            }
            // dataBom was marked deleted along with the others in the loop above, so it is
            // restored here as the one surviving path for this head; false tells the caller it was
            // newly taken.
            dataBom.IsDelete = false;
            return false;
        }

        /// <summary>
        /// 递归设置子件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="list"></param>
        /// <param name="index"></param>
        private void SetChildPart(BomJoinPartBase source, List<BomJoinPartBase> list, int index)
        {
            // Walks one path down the tree: the node at list[index] is matched among the current
            // children on PartGuid, BomID, OrderId, LoopName and LoopNo. Precondition: index is
            // within list.
            var item = source.ChildParts.FirstOrDefault(p => p.PartGuid == list[index].PartGuid && p.BomID == list[index].BomID && p.OrderId == list[index].OrderId
                && list[index].LoopName == p.LoopName && p.LoopNo == list[index].LoopNo);
            if (item == null)
            {
                // No match: a new node built from list[index] is attached, and the rest of the
                // path continues below that new node.
                var childCopy = new BomJoinPartBase(list[index], true);
                source.ChildParts.Add(childCopy);
                if (++index < list.Count)
                {
                    SetChildPart(childCopy, list, index);
                }
            }
            else
            {
                // Match: the existing node is reused, so two paths sharing a prefix, e.g. A-B-C
                // and A-B-D, end as A-B with the two children C and D.
                if (++index < list.Count)
                {
                    SetChildPart(item, list, index);
                }
            }
        }

        /// <summary>
        /// 是否相同的BOM路径
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="targetPath"></param>
        /// <returns></returns>
        private bool IsSamePath(List<dynamic> sourcePath, List<dynamic> targetPath)
        {
            bool isSame = true;
            // Lists of different length never match; two empty lists do.
            if (sourcePath.Count != targetPath.Count)
            {
                isSame = false;
            }
            else
            {
                for (int i = 0; i < sourcePath.Count; i++)
                {
                    // Elements are compared with the dynamic != operator, so the comparison is
                    // bound at run time to the elements' actual types.
                    if (sourcePath[i] != targetPath[i])
                    {
                        isSame = false;
                        break;
                    }
                }
            }
            return isSame;
        }

        /// <summary>
        /// 解析制造工程BOM
        /// </summary>
        public BomJoinPartBase ToBomEntities(bool needSplitPackage, List<FMPackageSplit> list)
        {
            //根节点
            var rootBom = new BomJoinPartBase();
            // With no paths, the root is returned with only what its constructor sets.
            if (_dataBoms.Count == 0)
            {
                return rootBom;
            }
            int index = 0;
            // Only paths with at least one node count toward the total that ends the loop.
            int totalBomPathCount = _dataBoms.Count(p => p.BomPaths.Count > 0);
            int lineCount = 0;
            // Pairs each node placed in the tree with its ID; later passes find a node's parent
            // through this list via GetBomFromEntity.
            List<KeyValuePair<int, BomJoinPartBase>> attachedParts = new List<KeyValuePair<int, BomJoinPartBase>>();
            // The tree is built breadth first. Pass n attaches the node at depth n of every path
            // under its parent from pass n-1. The loop ends once every path has reached its last
            // node; a path with no node is left out of the total, as it never adds to lineCount.
            while (true)
            {
                if (index == 0)
                {
                    // Pass 0 builds the root from the _baseBoms part whose F3000 equals DTXH when
                    // one exists and _isPartPacking is set. Otherwise the root is made from DTXH
                    // itself, with F3012 set to 1 and type PMS.
                    var parentsPart = _baseBoms.FirstOrDefault(p => p.F3000 == DTXH);
                    if (parentsPart != null && _isPartPacking)
                    {
                        rootBom.F3000 = parentsPart.F3000;
                        rootBom.F3001 = parentsPart.F3001;
                        rootBom.F3012 = parentsPart.F3012;
                        rootBom.FinalPartNo = parentsPart.F3000;
                        rootBom.ChildRootGuid = Guid.NewGuid();
                        rootBom.DrawingTypeCode = parentsPart.DrawingTypeCode;
                    }
                    else
                    {
                        rootBom.F3000 = DTXH;
                        rootBom.F3001 = DTXH;
                        rootBom.F3012 = 1;
                        rootBom.FinalPartNo = DTXH;
                        rootBom.ChildRootGuid = Guid.NewGuid();
                        rootBom.DrawingTypeCode = (int)DrawingTypeCode.PMS; //部件
                    }
                    attachedParts.Add(new KeyValuePair<int, BomJoinPartBase>(rootBom.ID, rootBom));
                    foreach (var item in _dataBoms)
                    {
                        // A path whose last node sits at the current depth is finished after this
                        // pass; counting it here lets the loop stop once all paths are counted.
                        if (index == item.BomPaths.Count - 1)
                        {
                            lineCount++;
                        }
                        // Head nodes are attached once per distinct pair of ID and F3000; a later
                        // path with the same head adds no second root child.
                        if (index <= item.BomPaths.Count - 1 && rootBom.ChildParts.FirstOrDefault(p => p.ID == item[index].ID && p.F3000 == item[index].F3000) == null)
                        {
                            //根节点
                            item[index].BomRootGuid = rootBom.ChildRootGuid;
                            // Each attached node gets a fresh ChildRootGuid, which its own
                            // children copy into BomRootGuid when they are attached in the next
                            // pass.
                            item[index].ChildRootGuid = Guid.NewGuid();
                            item[index].ParentNumber = rootBom.F3000;
                            rootBom.ChildParts.Add(item[index]);
                            attachedParts.Add(new KeyValuePair<int, BomJoinPartBase>(item[index].ID, item[index]));
                        }
                    }
                }
                else
                {
                    // Holds the IDs attached or summed during this pass; it starts empty at each
                    // depth.
                    List<int> canMergeLineId = new List<int>();    
                    foreach (var item in _dataBoms)
                    {
                        if (index == item.BomPaths.Count - 1)
                        {
                            lineCount++;
                        }
                       
                        if (index <= item.BomPaths.Count - 1)
                        {
                            // The node's parent is looked up among the nodes attached so far; if
                            // it is not found, the node is not attached in this pass.
                            var currentBom = GetBomFromEntity(attachedParts, item[index - 1]);
                            if (currentBom != null)
                            {
                                var isAlreadyMerged = false;
                                // A node counts as already merged when _alreadyMerged holds an
                                // entry with the same F3000, OrderId and Qty; such nodes skip the
                                // sibling summing below.
                                if (_alreadyMerged.Count(p => p.F3000 == item[index].F3000) > 0
                                    && _alreadyMerged.Count(p => p.F3000 == item[index].F3000 && p.OrderId == item[index].OrderId && p.Qty == item[index].Qty) > 0)
                                {
                                    isAlreadyMerged = true;
                                }

                                // At depth 1 only, a sibling equal on PartGuid, parent path, ID,
                                // F3000, OrderId and Qty absorbs this node's quantity, and no
                                // second node is attached.
                                if (index == 1 && !isAlreadyMerged)
                                {
                                    var matchingSibling = currentBom.ChildParts.FirstOrDefault(p => p.PartGuid == item[index].PartGuid
                                        && IsSamePath(p.ParentPathBomId, item[index].ParentPathBomId) && p.ID == item[index].ID
                                        && item[index].F3000 == p.F3000 && p.OrderId == item[index].OrderId && item[index].Qty == p.Qty);

                                    if (matchingSibling != null)
                                    {
                                        // A node whose ID was already attached or summed in this
                                        // pass is dropped without summing, so each ID adds its
                                        // quantity at most once per pass.
                                        if (canMergeLineId.Contains(item[index].ID))
                                            continue;
                                            // Because Qty must match, the first sum doubles it:
                                            // two lines of 2 give 4, written with
                                            // CommonMethod.QTYFORMAT.
                                            double itemQty = BusinessCommon.GetQty(item[index].Qty);
                                        double matchingSiblingQty = BusinessCommon.GetQty(matchingSibling.Qty);
                                            matchingSibling.Qty = (itemQty + matchingSiblingQty).ToString(CommonMethod.QTYFORMAT);
                                            canMergeLineId.Add(item[index].ID);
                                            continue;
                                    }
                                }
                                // Nodes whose type is in _drawingTypeCode are matched against
                                // existing children without comparing Qty. Other types must also
                                // match on Qty, so the same part with different quantities stays
                                // as separate children. A node with isFlag set never matches and
                                // is always attached.
                                BomJoinPartBase exists = null;
                                //包路径
                                if (_drawingTypeCode.Contains(item.BomPaths[index].DrawingTypeCode))
                                {
                                    exists = currentBom.ChildParts.FirstOrDefault(p => p.PartGuid == item.BomPaths[index].PartGuid && p.BomID == item[index].BomID
                                        && p.F3000 == item.BomPaths[index].F3000 && IsSamePath(p.ParentPathBomId, item[index].ParentPathBomId) && p.F3200 == item.BomPaths[index].F3200
                                          && !item.BomPaths[index].isFlag
                                        ); 
                                }
                                else
                                {
                                    exists = currentBom.ChildParts.FirstOrDefault(p => p.PartGuid == item.BomPaths[index].PartGuid
                                        && p.BomID == item[index].BomID && p.F3000 == item.BomPaths[index].F3000 && p.Qty == item.BomPaths[index].Qty
                                        && IsSamePath(p.ParentPathBomId, item[index].ParentPathBomId) && p.F3200 == item.BomPaths[index].F3200
                                        && !item.BomPaths[index].isFlag); //以前比较了订单、供应方等，现在将所有OrDeId放到下一级。
                                }

                                // An unmatched node is attached under its parent, taking the
                                // parent's ChildRootGuid as BomRootGuid and the parent's F3000 as
                                // ParentNumber. A matched node is not attached.
                                if (exists == null)
                                {
                                    item[index].BomRootGuid = currentBom.ChildRootGuid;
                                    item[index].ChildRootGuid = Guid.NewGuid();
                                    item[index].ParentNumber = currentBom.F3000;
                                    //所有子节点是平行的。
                                    currentBom.ChildParts.Add(item[index]);
                                    attachedParts.Add(new KeyValuePair<int, BomJoinPartBase>(item[index].ID, item[index]));
                                    canMergeLineId.Add(item[index].ID);
                                }
                            }
                        }
                    }
                }
                // Stops after the pass in which the last counted path finishes.
                if( lineCount == totalBomPathCount)
                {
                    break;
                }
                index++;
            }
            // SetMergeGuid must run before Merge3DPart: it fills PartGuid bottom-up and renames
            // parts that share one, and Merge3DPart groups children by that PartGuid.
            if (EdsDbPropertys!=null)
            {
                int level = 1;
                SetMergeGuid(rootBom, level);
                _beforeSplitPackageBomData = ShowBomData(rootBom, Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("BomChange_Before3DMerge"));//3D件相同，二维不同的问题(VC同件号)
                WritingLog(_beforeSplitPackageBomData, LogType.BeforeSplitManufacturingBomData);
                Merge3DPart(rootBom, level);
            }
            // Package splitting rebuilds the top-level children on a new root; if list is null,
            // only the log is written and rootBom stays as built.
            if (needSplitPackage)//1920316-分解IPC库
            {
                _beforeSplitPackageBomData = ShowBomData(rootBom, Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("BomChange_BeforePackageSplit"));
                WritingLog(_beforeSplitPackageBomData, LogType.BeforeSplitManufacturingBomData);

                //这一段代码本应执行Merge3DPart(bomJoinPartBase, level)来完成3D件相同但二维为不同件号的合并，但是程序由于存在未知问题，
                //可能会导至无法正确执行，故在这样引入新的变量rootBomAfter，来保证程序执行的正确性。
                BomJoinPartBase rootBomAfter = new BomJoinPartBase(rootBom, true);
                // The new root starts with no children; each top-level child is then either
                // carried over or replaced by the result of MakePackageSplit.
                rootBomAfter.ChildParts = new List<BomJoinPartBase>();
                if (list != null)//3D件相同，二维件号不同时，会引入“Other”这类件
                {
                    foreach (var fmBom in rootBom.ChildParts)
                    {
                        // Children with part number "Other" are carried over unchanged and are
                        // also exempt from the check at the end.
                        if (fmBom.F3000 == "Other")
                        {
                            rootBomAfter.ChildParts.Add(fmBom);
                            continue;
                        }
                        var splitInfo = list.Where(p => p.DrawingNo == fmBom.F3000);
                        if (splitInfo != null && splitInfo.Count() != 0)
                        {
                            //需分解
                            BomJoinPartBase newFM = MakePackageSplit(splitInfo, fmBom, EdsDbPropertys);
                            rootBomAfter.ChildParts.Add(newFM);
                            // PBODS children of the original part are moved under the split result
                            // unless one with the same F3000 is already there.
                            foreach (var rBom in fmBom.ChildParts)
                            {
                                if (rBom.DrawingTypeCode == (int)DrawingTypeCode.PBODS && !newFM.ChildParts.Exists(p => p.F3000 == rBom.F3000))
                                {
                                    newFM.ChildParts.Add(rBom);
                                }
                            }
                        }
                        else
                        {
                            rootBomAfter.ChildParts.Add(fmBom);
                        }
                    }

                    //分散掉包分解出来的PBODS件
                    foreach (var pbodsRemain in _pbodsChildsRemain)
                    {
                        // Each leftover group is placed under the first match found: a child of
                        // its FM part with F3000 equal to PBODSNo, then a child with F2125 equal
                        // to it, then a part in _pbodsPartsInUse with that F3000, and finally the
                        // FM part itself.
                        var rFM = pbodsRemain.FMPart.ChildParts.FirstOrDefault(p => p.F3000 == pbodsRemain.PBODSNo);
                        rFM = rFM ?? pbodsRemain.FMPart.ChildParts.FirstOrDefault(p => p.F2125 == pbodsRemain.PBODSNo);
                        rFM = rFM ?? _pbodsPartsInUse.FirstOrDefault(p => p.F3000 == pbodsRemain.PBODSNo);
                        rFM = rFM ?? pbodsRemain.FMPart;
                        foreach (var childPart in pbodsRemain.Parts)
                        {
                            // A part already present with the same BomID and PartGuid gets its
                            // quantity added, e.g. 1 and 2 give "3"; this sum uses plain ToString
                            // rather than QTYFORMAT.
                            var exists = rFM.ChildParts.FirstOrDefault(p => p.BomID == childPart.BomID && p.PartGuid == childPart.PartGuid);
                            if (exists != null)
                            {
                                exists.Qty = (BusinessCommon.GetQty(childPart.Qty) + BusinessCommon.GetQty(exists.Qty)).ToString();
                            }
                            else
                            {
                                rFM.ChildParts.Add(childPart);
                            }
                        }
                    }

                    //重新把被包分解的件放到正确的地方
                    foreach (var fmRecalculate in rootBomAfter.ChildParts)
                    {
                        if (fmRecalculate.F3000 == "Other")
                        {
                            continue;
                        }
                        // A top-level part holding any child not of type PBODS is recorded in
                        // ConvertErrors as FM_HASCHILDNOTPBODS, and processing goes on, so the
                        // output is still produced.
                        if (fmRecalculate.ChildParts.Exists(p => p.DrawingTypeCode != (int)DrawingTypeCode.PBODS))
                        {
                            //若不为新订货号，且下层件不为130
                            //报异常，说明包分解结果已经出现问题，仅仅生成文件，不报异常由用户核实文件并调整BOM层级

                            var error = new ErrorBom()
                            {
                                DrawingTypeCode = DrawingTypeCode.FM,
                                ErrorType = ErrorType.FM_HASCHILDNOTPBODS,
                                PartNo = fmRecalculate.F3000
                            };
                            this.ConvertErrors.Add(error);
                        }
                    }

                    // From here on, the rebuilt tree is the one that is sorted, logged and
                    // returned.
                    rootBom = rootBomAfter;
                }
            }
            SortChilds(rootBom, needSplitPackage, 1);//按PETStandard规则排序
            _bomData = ShowBomData(rootBom, Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper_ConvertToPackage.GetString("BomChange_DataBom"));
            WritingLog(_bomData, LogType.ManufacturingBomData);
            // Packing quantities are verified only when _PETStandardRun is not set.
            if (!_PETStandardRun)
            {
                VerifyPackingQuantity();
            }
            return rootBom;
        }

        /// <summary>
        /// 合并3D零件
        /// </summary>
        /// <param name="bomJoinPartBase"></param>
        /// <param name="level"></param>
        private void Merge3DPart(BomJoinPartBase bomJoinPartBase, int level)
        {
            // Recursion stops after 20 call levels, counting the top call made with level 1;
            // deeper nodes are left unmerged.
            if (level > 20)
            {
                return;
            }
            level++;
            foreach (var childPart in bomJoinPartBase.ChildParts)
            {
                // Under FM parts, children that have a LoopName and F3007 set, are not of a type
                // in _drawingTypeCode, and have a unit accepted by Uom_PackagePart (any unit when
                // it is empty) are merged by LoopName and then by PartGuid.
                if (childPart.DrawingTypeCode == (int)DrawingTypeCode.FM)//组件
                {
                    //指定区块类型&指定件类型的件的包装数量的分别合计
                    var allPackageInLoop = childPart.ChildParts.Where(p => !string.IsNullOrEmpty(p.LoopName) && !_drawingTypeCode.Contains(p.DrawingTypeCode) &&
                        !string.IsNullOrEmpty(p.F3007) && (string.IsNullOrEmpty(Uom_PackagePart) || Uom_PackagePart.Contains(p.Uom))).ToList();

                    if (allPackageInLoop.Count > 0)
                    {
                        foreach (var packageInLoopChild in allPackageInLoop.GroupBy(p => p.LoopName))
                        {
                            foreach (var packageInPackageChild in packageInLoopChild.GroupBy(p => p.PartGuid))
                            {
                                var packageInLoopChildTemp = packageInPackageChild.ToList();
                                var prePackageInLoop = packageInLoopChildTemp.FirstOrDefault();
                                // The first part of each group stays and takes the summed
                                // quantity; the rest are removed from the children. E.g.
                                // quantities "2" and "3" in loop A with the same PartGuid leave
                                // one part with "5".
                                packageInLoopChildTemp.Remove(prePackageInLoop);

                                foreach (var item in packageInLoopChildTemp)
                                {
                                    childPart.ChildParts.Remove(item);
                                    prePackageInLoop.Qty = (Convert.ToDouble(prePackageInLoop.Qty) + Convert.ToDouble(item.Qty)).ToString();
                                }
                            }
                        }
                    }
                }

                // For every child, not only FM parts, its children whose F3000 contains "(" and
                // whose type is in _drawingTypeCode, with a unit accepted by Uom_MfgOrEnter, are
                // merged by PartGuid in the same way. This relies on SetMergeGuid having given
                // such parts a shared PartGuid.
                var child3DParts = childPart.ChildParts.Where(p => p.F3000.Contains("(") && _drawingTypeCode.Contains(p.DrawingTypeCode) &&
                    (string.IsNullOrEmpty(Uom_MfgOrEnter) || Uom_MfgOrEnter.Contains(p.Uom))).ToList();

                if (child3DParts.Count > 0)
                {
                    foreach (var child3DGroup in child3DParts.GroupBy(p =>p.PartGuid))
                    {
                        var groupParts = child3DGroup.ToList();
                        var precChild = groupParts.FirstOrDefault();
                        groupParts.Remove(precChild);

                        foreach (var item in groupParts)
                        {
                            // Removing here does not disturb the enclosing loop, which walks
                            // bomJoinPartBase.ChildParts, and the groups come from a separate
                            // list.
                            childPart.ChildParts.Remove(item);
                            precChild.Qty = (Convert.ToDouble(precChild.Qty) + Convert.ToDouble(item.Qty)).ToString();
                        }
                    }
                }

                // Recursion runs after this child's own children were merged, so removed
                // duplicates are not visited.
                Merge3DPart(childPart, level);
            }
        }

        /// <summary>
        /// 按设计订货号属性分割
        /// </summary>
        /// <param name="bomJoinPartBase"></param>
        /// <param name="level"></param>
        private void SetMergeGuid(BomJoinPartBase bomJoinPartBase, int level)
        {
            // Same depth cap as Merge3DPart: calls past level 20 return without setting PartGuid.
            if (level > 20)
            {
                return;
            }
            level++;
            // A leaf gets its PartGuid from GetPartGuid, using the property names in
            // BomGuidCreateProp and PartGuidCreateProp split at commas; leaves are never recorded
            // in _partToGuid or renamed.
            if (bomJoinPartBase.ChildParts.Count == 0)
            {
                bomJoinPartBase.PartGuid = CommonMethod.GetPartGuid(bomJoinPartBase, bomJoinPartBase.ChildParts, BomGuidCreateProp.Split(','), PartGuidCreateProp.Split(','), EdsDbPropertys); //3051,3062
            }
            else
            {
                // Children are handled first so that the parent's PartGuid can be built from their
                // finished values.
                foreach (var childPart in bomJoinPartBase.ChildParts)
                {
                    SetMergeGuid(childPart, level);
                }
                bomJoinPartBase.PartGuid = CommonMethod.GetPartGuid(bomJoinPartBase, bomJoinPartBase.ChildParts, BomGuidCreateProp.Split(','), PartGuidCreateProp.Split(','), EdsDbPropertys); //3051,3062
                Guid? key = bomJoinPartBase.PartGuid;
                // _partToGuid keeps the F3000 of the first inner node seen for each PartGuid, in
                // depth-first order.
                if (!_partToGuid.ContainsKey(key))
                {
                    _partToGuid.Add(key, bomJoinPartBase.F3000);
                }
                else
                {
                    // A later node with the same PartGuid whose F3000 contains "(" and whose type
                    // is in _drawingTypeCode takes the first node's part number, so nodes sharing
                    // a PartGuid end with one part number.
                    if (bomJoinPartBase.F3000.Contains("(") && _drawingTypeCode.Contains(bomJoinPartBase.DrawingTypeCode) && _partToGuid.ContainsKey(bomJoinPartBase.PartGuid))
                    {
                        bomJoinPartBase.F3000 = _partToGuid[bomJoinPartBase.PartGuid];
                    }
                }
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="log"></param>
        private void WritingLog(string log, string logType)
        {
            try
            {
                // When IsWriteLog is off, nothing is written and no folder is created.
                if (!this.IsWriteLog)
                {
                    return;
                }
                // Each contract gets its own folder under Temp. Because the name includes a
                // timestamp to the second, two writes of the same type within one second go to the
                // same file, the second after the first.
                string logPath = AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + ContractNo + "\\";
                string fileName = logType + "_" + this._contractGuid + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }
                // Append keeps what an earlier write put in the same file. Any failure is
                // swallowed, so logging never stops the conversion.
                FileStream fs = new FileStream(logPath + fileName, FileMode.Append);
                // Text is encoded with Encoding.Default, so the file's encoding follows the
                // platform's default.
                byte[] bBuffer = Encoding.Default.GetBytes(log);	  //数组
                fs.Write(bBuffer, 0, bBuffer.Length);
                fs.Flush();
                fs.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 显示制造工程BOM
        /// </summary>
        /// <param name="bomJoinPart"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        private static string ShowBomData(BomJoinPartBase bomJoinPart, string prefix)
        {
            try
            {
                // The prefix becomes the first line. A null tree yields only that line, and any
                // exception text is appended after it instead of being thrown.
                prefix += "\r\n";
                if (bomJoinPart != null)
                {
                    string info = "件号：" + bomJoinPart.F3000 + "\t 数量：" + bomJoinPart.Qty + "\t OrDerId:" + bomJoinPart.OrderId +
                    "\t DesignOrderId：" + bomJoinPart.DesignOrderId + "\t BomId：" + bomJoinPart.BomID + "\t ID：" + bomJoinPart.ID + "\t F2050：" + bomJoinPart.F2050 +
                    "\t Guid：" + bomJoinPart.MergeGuid.ToString() + "\t BomRootGuid：" + bomJoinPart.BomRootGuid.ToString() + "\t PartGuid：" + bomJoinPart.PartGuid.ToString() + "\t ChildRootGuid：" + bomJoinPart.ChildRootGuid.ToString() + "\r\n";

                    foreach (BomJoinPartBase item in bomJoinPart.ChildParts)
                    {
                        // Children start at level 1, so they get one dash, and each deeper level
                        // adds one more.
                        Recursive(item, ref info, 1);
                    }
                    return prefix + info;
                }
                else
                {
                    return prefix;
                }
            }
            catch (Exception ex)
            {
                return prefix + ex.ToString();
            }
        }
        /// <summary>
        /// 递归
        /// </summary>
        /// <param name="finalBom"></param>
        /// <param name="info"></param>
        /// <param name="level"></param>
        static void Recursive(BomJoinPartBase finalBom, ref string info, int level)
        {
            // Prefixes the line with one dash per level and passes level + 1 to the children, so a
            // grandchild of the printed root shows "--". info is passed by ref so every level
            // appends to the same string.
            string space = string.Empty;
            for (int i = 0; i < level; i++)
            {
                space += "-";
            }
            level++;
            info += space + "件号：" + finalBom.F3000 + "\t 数量：" + finalBom.Qty + "\t OrDerId:" + finalBom.OrderId +
                        "\t DesignOrderId：" + finalBom.DesignOrderId + "\t BomId：" + finalBom.BomID + "\t ID：" + finalBom.ID + "\t F2050：" + finalBom.F2050 +
                         "\t Guid：" + finalBom.MergeGuid.ToString() + "\t BomRootGuid：" + finalBom.BomRootGuid.ToString() + "\t PartGuid：" + finalBom.PartGuid.ToString() + "\t ChildRootGuid：" + finalBom.ChildRootGuid.ToString() + "\r\n";
            foreach (BomJoinPartBase item in finalBom.ChildParts)
            {
                Recursive(item, ref info, level);
            }
        }
    }
}
