/*
 * Builds a packaged copy of a finished part's bill of materials by splitting its child parts into
 * pack boxes according to package split rules. For each rule it collects the parts and their total
 * quantity, then shares that quantity over the box numbers the rule lists: by fixed amounts, all
 * to the first box, evenly with the remainder to the first or last box, evenly without rounding,
 * or by a quantity per box. SetPartToPBODS receives the running state by ref: mainPartIndex marks
 * the part where distribution stopped in a combined list of drawing parts followed by main parts,
 * qtySum holds what boxes already took of that part, and allQty holds what is still unplaced.
 * Whatever stays unplaced becomes a direct child of the result or goes into a remainder box kept
 * in the instance list _pbodsChildsRemain. commPart records each F3000 handled, so at the end only
 * the source children no rule touched are copied over.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalnovik.EDS.ConvertToPackage
{
    public partial class BomChange
    {
        /// <summary>
        /// The rules in fmInfos are first ordered into dicComplex, and each entry is then handled
        /// on its own while partList, commPart and fm are shared across all entries.
        /// </summary>
        public BomJoinPartBase MakePackageSplit(IEnumerable<FMPackageSplit> fmInfos, BomJoinPartBase fmPart, List<EdsDbPropertyOrg> edsDbPropertys)
        {
            // partList is passed to every GetPBODSPart call and is searched by F3000 when handling
            // "E" entries.
            var partList = new List<BomJoinPartBase>();
            var dicComplex = new Dictionary<string, PackageComplexEntity>();
            this.OrderInfoPackageSplitRules(fmInfos, dicComplex);
            // The copy starts with an empty child list; boxes and leftover parts are added during
            // the loop, and unhandled source children are added at the end.
            var fm = new BomJoinPartBase(fmPart, true) { ChildParts = new List<BomJoinPartBase>() };
            // commPart holds the F3000 of every part placed in a box or under fm, and it decides
            // at the end which source children are still copied.
            var commPart = new List<string>();
            foreach (var item in dicComplex)
            {
                // result becomes true only in the per-box-quantity branch when ToPackNo is set,
                // and it then routes leftovers to a remainder box instead of fm.
                var result = false;
                var allCurrentDrawingInfo = new List<BomJoinPartBase>();
                var mainPartInfo = new List<BomJoinPartBase>();
                // cons is filled by the data gatherers and is later looked up by BomID, F3000 and
                // Qty, so that qtySum can be subtracted from that part's quantity.
                var cons = new Dictionary<BomJoinPartBase, double>();
                var dicPbods = new Dictionary<string, double>();
                var pbodsNo = new List<string>();
                // mainPartIndex indexes a combined list: values below allCurrentDrawingInfo.Count
                // point into that list, and larger ones point into mainPartInfo at the index minus
                // that count.
                var mainPartIndex = 0;
                var allQty = 0.0;
                var qtySum = 0.0;

                // PackageSplitByPart picks which gatherer collects the parts; both fill the same
                // lists and allQty.
                if (item.Value.PackageSplitByPart)
                {
                    allCurrentDrawingInfo = GetDataPackageSplitByPart(fmPart, allCurrentDrawingInfo, item, cons, dicPbods, edsDbPropertys, ref mainPartInfo, ref allQty);
                }
                else
                {
                    allCurrentDrawingInfo = GetDataPackageSplitByDrawingNo(fmPart, allCurrentDrawingInfo, item, cons, dicPbods, edsDbPropertys, ref mainPartInfo, ref allQty);
                }

                // When a rule has a TotalRange and its total falls outside it, the rule is not
                // split: its parts go straight under fm and the next rule follows.
                if (!string.IsNullOrEmpty(item.Value.PrimaryPart.TotalRange) && !IsInRange(item.Value.PrimaryPart.TotalRange, allQty))
                {
                    AddFmChildpart(fm, commPart, allCurrentDrawingInfo, mainPartInfo);
                    continue;
                }

                // The PackBox text yields box numbers, each mapped to a double quantity, the
                // marker "E", or some other value, and each kind is handled below.
                var dicPackNoAndQty = BusinessCommon.GetPBODSAndQty(item.Value.PrimaryPart.PackBox);
                if (dicPackNoAndQty.Count == 0)
                {
                    AddFmChildpart(fm, commPart, allCurrentDrawingInfo, mainPartInfo);
                    continue;
                }

                foreach (var pbods in dicPackNoAndQty)
                {
                    // A double value fixes that box's quantity, which is placed at once and
                    // outside the Volumescale distribution.
                    if (pbods.Value is double)
                    {
                        var child = this.GetPBODSPart(partList, pbods.Key, fm, fmPart, false, ref commPart);
                        this.SetPartToPBODS(allCurrentDrawingInfo, mainPartInfo, child, cons, dicPbods, (double)pbods.Value, commPart, item.Value.PackageSplitByPart, ref qtySum, ref mainPartIndex, ref allQty);

                        continue;
                    }

                    // An "E" box joins the distribution only when partList already holds a part
                    // with that F3000; otherwise it is dropped.
                    if (object.Equals(pbods.Value, "E"))
                    {
                        if (partList.Exists(p => p.F3000 == pbods.Key))
                        {
                            pbodsNo.Add(pbods.Key);
                        }

                        continue;
                    }

                    // Any other value simply enlists the box for the Volumescale distribution.
                    pbodsNo.Add(pbods.Key);
                }

                // Volumescale decides how the remaining allQty is shared among the enlisted boxes.
                if (pbodsNo.Count != 0)
                {
                    // The total is captured before the switch because SetPartToPBODS gets allQty
                    // by ref. If it changed, the shares of later boxes would change with it.
                    var currentQty = allQty;
                    switch (item.Value.PrimaryPart.Volumescale)
                    {
                        // ALL puts the whole remaining quantity into the first enlisted box.
                        case "ALL":
                            var firstBox = this.GetPBODSPart(partList, pbodsNo[0], fm, fmPart, false, ref commPart);
                            this.SetPartToPBODS(allCurrentDrawingInfo, mainPartInfo, firstBox, cons, dicPbods, allQty, commPart, item.Value.PackageSplitByPart, ref qtySum, ref mainPartIndex, ref allQty);

                            break;
                        // DEU splits evenly and gives the remainder to the first box;
                        // (int)currentQty / Count is integer division. For 10 over 3 boxes, 10 / 3
                        // = 3 and 10 % 3 = 1, which gives 4, 3 and 3.
                        case "DEU":
                            for (var j = 0; j < pbodsNo.Count; j++)
                            {
                                double qty;
                                if (j == 0)
                                {
                                    qty = (int)currentQty / pbodsNo.Count + currentQty % pbodsNo.Count;
                                }
                                else
                                {
                                    qty = (int)currentQty / pbodsNo.Count;
                                }

                                var box = this.GetPBODSPart(partList, pbodsNo[j], fm, fmPart, false, ref commPart);
                                this.SetPartToPBODS(allCurrentDrawingInfo, mainPartInfo, box, cons, dicPbods, qty, commPart, item.Value.PackageSplitByPart, ref qtySum, ref mainPartIndex, ref allQty);
                            }

                            break;
                        // DED uses the same split, but the remainder goes to the last box, so 10
                        // over 3 boxes gives 3, 3 and 4.
                        case "DED":
                            for (var k = 0; k < pbodsNo.Count; k++)
                            {
                                double qty;
                                if (k == pbodsNo.Count - 1)
                                {
                                    qty = (int)currentQty / pbodsNo.Count + currentQty % pbodsNo.Count;
                                }
                                else
                                {
                                    qty = (int)currentQty / pbodsNo.Count;
                                }

                                var box = this.GetPBODSPart(partList, pbodsNo[k], fm, fmPart, false, ref commPart);
                                this.SetPartToPBODS(allCurrentDrawingInfo, mainPartInfo, box, cons, dicPbods, qty, commPart, item.Value.PackageSplitByPart, ref qtySum, ref mainPartIndex, ref allQty);
                            }

                            break;
                        // DE gives every box currentQty / Count with no rounding; for example, 10
                        // over 3 boxes gives 3.333… each.
                        case "DE":
                            for (var l = 0; l < pbodsNo.Count; l++)
                            {
                                var box = this.GetPBODSPart(partList, pbodsNo[l], fm, fmPart, false, ref commPart);
                                this.SetPartToPBODS(allCurrentDrawingInfo, mainPartInfo, box, cons, dicPbods, currentQty / pbodsNo.Count, commPart, item.Value.PackageSplitByPart, ref qtySum, ref mainPartIndex, ref allQty);
                            }

                            // allQty is cleared so that the leftover handling below skips this
                            // rule.
                            allQty = 0.0;
                            break;
                        // Any other Volumescale text is read as a quantity per box. When ToPackNo
                        // is set, a remainder box takes over once what is left falls to ToCount or
                        // below.
                        default:
                            var boxQty = BusinessCommon.GetQty(item.Value.PrimaryPart.Volumescale);
                            result = !BusinessCommon.IsEmpty(item.Value.PrimaryPart.ToPackNo);
                            var qtyLimit = BusinessCommon.GetQty(item.Value.PrimaryPart.ToCount);
                            for (var m = 0; m < pbodsNo.Count; m++)
                            {
                                // The loop stops once nothing is left, even if enlisted boxes
                                // remain unused.
                                if (allQty <= 0.0)
                                {
                                    break;
                                }

                                // When a remainder box is allowed and the rest is at most
                                // qtyLimit, the rest goes into one box named by ToPackNo instead
                                // of into further boxes.
                                if (result && allQty <= qtyLimit)
                                {
                                    var pbodsChild = new PBODSChildEntity
                                    {
                                        FMPart = fm,
                                        PBODSNo = item.Value.PrimaryPart.ToPackNo
                                    };

                                    // Every part from mainPartIndex onward is copied, first
                                    // through allCurrentDrawingInfo and then through mainPartInfo;
                                    // if mainPartIndex already points into mainPartInfo, this
                                    // first loop does nothing.
                                    var childIndex = mainPartIndex;
                                    while (childIndex < allCurrentDrawingInfo.Count)
                                    {
                                        var cloneChild = new BomJoinPartBase(allCurrentDrawingInfo[childIndex], true);
                                        // Only the part where the split stopped is reduced, to its
                                        // cons quantity minus qtySum; later parts keep their full
                                        // Qty.
                                        if (childIndex == mainPartIndex)
                                        {
                                            var key = cons.FirstOrDefault(p => p.Key.BomID == allCurrentDrawingInfo[childIndex].BomID && p.Key.F3000 == allCurrentDrawingInfo[childIndex].F3000 && p.Key.Qty == allCurrentDrawingInfo[childIndex].Qty).Key;
                                            cloneChild.Qty = (cons[key] - qtySum).ToString(CommonMethod.QTYFORMAT);
                                        }

                                        pbodsChild.Parts.Add(cloneChild);
                                        if (!commPart.Contains(cloneChild.F3000))
                                        {
                                            commPart.Add(cloneChild.F3000);
                                        }

                                        childIndex++;
                                    }

                                    // childIndex continues past the drawing parts, so childIndex
                                    // minus allCurrentDrawingInfo.Count indexes mainPartInfo.
                                    while (childIndex - allCurrentDrawingInfo.Count < mainPartInfo.Count)
                                    {
                                        var mainPartChild = new BomJoinPartBase(mainPartInfo[childIndex - allCurrentDrawingInfo.Count], true);
                                        if (childIndex == mainPartIndex)
                                        {
                                            var key = cons.FirstOrDefault(p => p.Key.BomID == mainPartInfo[childIndex - allCurrentDrawingInfo.Count].BomID && p.Key.F3000 == mainPartInfo[childIndex - allCurrentDrawingInfo.Count].F3000 && p.Key.Qty == mainPartInfo[childIndex - allCurrentDrawingInfo.Count].Qty).Key;
                                            mainPartChild.Qty = (cons[key] - qtySum).ToString(CommonMethod.QTYFORMAT);
                                        }

                                        pbodsChild.Parts.Add(mainPartChild);
                                        if (!commPart.Contains(mainPartChild.F3000))
                                        {
                                            commPart.Add(mainPartChild.F3000);
                                        }

                                        childIndex++;
                                    }

                                    // store this children item to list for remain qty
                                    this._pbodsChildsRemain.Add(pbodsChild);

                                    // Leaving the loop skips the remaining boxes. Because result
                                    // stays true, the remainder-box branch below also runs if
                                    // allQty is still above zero.
                                    break;
                                }

                                // Otherwise the box is given a full boxQty.
                                var box = this.GetPBODSPart(partList, pbodsNo[m], fm, fmPart, false, ref commPart);
                                this.SetPartToPBODS(allCurrentDrawingInfo, mainPartInfo, box, cons, dicPbods, boxQty, commPart, item.Value.PackageSplitByPart, ref qtySum, ref mainPartIndex, ref allQty);
                            }

                            break;
                    }
                }

                // Without a remainder box, every part from mainPartIndex onward becomes a direct
                // child of fm.
                if (allQty > 0.0 && !result)
                {
                    // n caps the passes at the combined count, and the loop also ends when
                    // mainPartIndex reaches that count.
                    for (var n = 0; mainPartIndex != allCurrentDrawingInfo.Count + mainPartInfo.Count && n < allCurrentDrawingInfo.Count + mainPartInfo.Count; ++mainPartIndex)
                    {
                        BomJoinPartBase part;
                        ++n;
                        if (mainPartIndex >= allCurrentDrawingInfo.Count)
                        {
                            part = new BomJoinPartBase(mainPartInfo[mainPartIndex - allCurrentDrawingInfo.Count], true);
                        }
                        else
                        {
                            part = new BomJoinPartBase(allCurrentDrawingInfo[mainPartIndex], true);
                        }

                        // Only the first part here, where the split stopped, loses qtySum;
                        // resetting qtySum leaves the later parts whole.
                        if (Math.Abs(qtySum) > 1E-06)
                        {
                            var key = cons.FirstOrDefault(p => p.Key.BomID == part.BomID && p.Key.F3000 == part.F3000 && p.Key.Qty == part.Qty).Key;
                            part.Qty = (cons[key] - qtySum).ToString(CommonMethod.QTYFORMAT);
                            qtySum = 0.0;
                        }

                        fm.ChildParts.Add(part);
                        if (!commPart.Contains(part.F3000))
                        {
                            commPart.Add(part.F3000);
                        }
                    }
                }
                else if (allQty > 0.0 && result)
                {
                    // With a remainder box, the leftovers go into a box named by ToPackNo and kept
                    // in _pbodsChildsRemain rather than under fm.
                    var overflowBox = new PBODSChildEntity
                    {
                        FMPart = fm,
                        PBODSNo = item.Value.PrimaryPart.ToPackNo
                    };
                    // n bounds the outer loop by the combined count, and each pass drains one of
                    // the two lists from mainPartIndex onward.
                    int n = 0, mpCount = allCurrentDrawingInfo.Count + mainPartInfo.Count;
                    while (mainPartIndex < mpCount && n < mpCount)
                    {
                        BomJoinPartBase part;
                        ++n;
                        // Indices at or past the drawing-part count belong to mainPartInfo, and
                        // the inner loop runs to its end.
                        if (mainPartIndex >= allCurrentDrawingInfo.Count)
                        {
                            for (var i = mainPartIndex - allCurrentDrawingInfo.Count; i < mainPartInfo.Count; ++i)
                            {
                                part = new BomJoinPartBase(mainPartInfo[i], true);
                                // A part's quantity is capped at the remaining allQty.
                                if (BusinessCommon.GetQty(mainPartInfo[i].Qty) > allQty)
                                {
                                    part.Qty = allQty.ToString();
                                }

                                // The part the split stopped at goes in without what the boxes
                                // already took of it (qtySum).
                                if (Math.Abs(qtySum) > 1E-06)
                                {
                                    var key = cons.FirstOrDefault(p => p.Key.BomID == mainPartInfo[i].BomID && p.Key.F3000 == mainPartInfo[i].F3000 && p.Key.Qty == mainPartInfo[i].Qty).Key;
                                    part.Qty = (cons[key] - qtySum).ToString(CommonMethod.QTYFORMAT);
                                    qtySum = 0.0;
                                }

                                // A part is skipped if a remainder box with this pack number and
                                // the same fm F3000 already holds it, matched by PartID, BomID and
                                // F3000. This covers parts the per-box branch added earlier in
                                // this rule.
                                if (this._pbodsChildsRemain.FirstOrDefault(p => p.PBODSNo == overflowBox.PBODSNo && p.FMPart.F3000 == fm.F3000 && p.Parts.FirstOrDefault(o => o.PartID == part.PartID && o.BomID == part.BomID && part.F3000 == o.F3000) != null) != null)
                                {
                                    mainPartIndex++;
                                    continue;
                                }

                                overflowBox.Parts.Add(part);
                                // The box is registered only while no entry with this pack number
                                // and fm F3000 exists in _pbodsChildsRemain.
                                if (!this._pbodsChildsRemain.Exists(p => p.PBODSNo == overflowBox.PBODSNo && p.FMPart.F3000 == fm.F3000))
                                {
                                    this._pbodsChildsRemain.Add(overflowBox);
                                }

                                mainPartIndex++;
                                if (!commPart.Contains(part.F3000))
                                {
                                    commPart.Add(part.F3000);
                                }
                            }
                        }
                        else
                        {
                            // This loop handles the drawing parts from mainPartIndex onward;
                            // afterwards mainPartIndex points into mainPartInfo, and the next
                            // outer pass handles those parts.
                            for (var i = mainPartIndex; i < allCurrentDrawingInfo.Count; ++i)
                            {
                                part = new BomJoinPartBase(allCurrentDrawingInfo[i], true);
                                if (BusinessCommon.GetQty(allCurrentDrawingInfo[i].Qty) > allQty)
                                {
                                    part.Qty = allQty.ToString();
                                }

                                if (Math.Abs(qtySum) > 1E-06)
                                {
                                    var key = cons.FirstOrDefault(p => p.Key.BomID == allCurrentDrawingInfo[i].BomID && p.Key.F3000 == allCurrentDrawingInfo[i].F3000 && p.Key.Qty == allCurrentDrawingInfo[i].Qty).Key;
                                    part.Qty = (cons[key] - qtySum).ToString(CommonMethod.QTYFORMAT);
                                    qtySum = 0.0;
                                }

                                if (this._pbodsChildsRemain.FirstOrDefault(p => p.PBODSNo == overflowBox.PBODSNo && p.FMPart.F3000 == fm.F3000 && p.Parts.FirstOrDefault(o => o.PartID == part.PartID && o.BomID == part.BomID && part.F3000 == o.F3000) != null) != null)
                                {
                                    mainPartIndex++;
                                    continue;
                                }

                                overflowBox.Parts.Add(part);
                                if (!this._pbodsChildsRemain.Exists(p => p.PBODSNo == overflowBox.PBODSNo && p.FMPart.F3000 == fm.F3000))
                                {
                                    this._pbodsChildsRemain.Add(overflowBox);
                                }

                                mainPartIndex++;
                                if (!commPart.Contains(part.F3000))
                                {
                                    commPart.Add(part.F3000);
                                }
                            }
                        }
                    }
                }
            }

            // Source children whose F3000 no rule handled are carried over as they are. The check
            // is by F3000, so a child that shares an F3000 with a handled part is not copied.
            foreach (var childPart in fmPart.ChildParts)
            {
                if (!commPart.Contains(childPart.F3000))
                {
                    fm.ChildParts.Add(childPart);
                }
            }

            // fm now holds boxes, leftover parts and untouched children, while the remainder boxes
            // are kept in _pbodsChildsRemain and are not added to fm here.
            return fm;
        }
    }
}
