/*
 * Expands a design BOM tree into leaf EdsBom paths, tracks package (FM) membership and raises
 * conversion errors, then reorders and prunes a converted package tree and reconciles part
 * quantities between the two. MakeDataBoms walks _baseBoms recursively from a root GUID,
 * multiplying quantities down each path and recording each leaf's cumulative quantity in
 * _sourceBoms, and also in _ignorePartList when the path runs under an FM part. SortChilds walks a
 * BomJoinPartBase tree, numbering children, adding leaf quantities to _transformedBoms and
 * subtracting from _sourceBoms the quantities of nodes it keeps with children or drops.
 * VerifyPackingQuantity reads both dictionaries, so it only sees these results after both walks
 * have run, and reports each missing or mismatched part to ConvertErrors, VerifyQuantityResult and
 * the package log. The remaining helpers parse loop names from part numbers, compare part trees by
 * reflection and build unstandard-reason text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jalnovik.EDS.ConvertToPackage
{
public partial class BomChange
	{
		/// <summary>
		/// Recursively expands the rows under bomRootGuid into EdsBom paths and returns only
		/// leaves; inner nodes contribute through their descendants. count is the cumulative
		/// quantity of the parent path, so a child with Qty 3 under count 2 gets totalQty 6, which
		/// becomes count for its own children. Returns null rather than an empty list when nothing
		/// was produced, and the recursive caller then keeps that child as a leaf itself.
		/// </summary>
		private List<EdsBom> MakeDataBoms(EdsBom parent, Guid bomRootGuid, bool isStandard, double count, int level)
		{
			List<EdsBom> dataBoms = new List<EdsBom>();
			// When children comes from this query it is deferred, so Count, Any and each
			// FirstOrDefault below re-run it over _baseBoms.
			IEnumerable<BomJoinPartBase> children = from p in this._baseBoms
			where p.BomRootGuid == bomRootGuid
			select p;
			// Standard subtrees may have no rows in _baseBoms, so GetStandardBoms supplies them; a
			// non-standard root with no rows yields an empty sequence and null at the end.
			if (isStandard && (children == null || children.Count<BomJoinPartBase>() == 0))
			{
				children = this.GetStandardBoms(bomRootGuid);
			}
			// The query itself never yields null, so this branch is reached only if
			// GetStandardBoms returns null; dataBoms is still empty here, so null is returned.
			if (children == null)
			{
				if (dataBoms.Count == 0)
				{
					return null;
				}
				return dataBoms;
			}
			else
			{
				// All children of this call share the same parentPaths and parentPathBomIds
				// objects, holding the parent's path under key 1; for a parent with no paths both
				// stay empty.
				Dictionary<int, List<ParentPathEntity>> parentPaths = new Dictionary<int, List<ParentPathEntity>>();
				List<object> parentPathBomIds = new List<object>();
				if (parent.BomPaths.Count != 0)
				{
					List<ParentPathEntity> parentPath = new List<ParentPathEntity>();
					foreach (BomJoinPartBase pathPart in parent.BomPaths)
					{
						parentPath.Add(this.SetParentPath(pathPart));
						parentPathBomIds.Add(pathPart.BomID);
					}
					parentPaths.Add(1, parentPath);
				}
				// Level is raised before logging, so the top call logs at level 1, and the dash
				// prefix of each line shows the depth. A root with no rows logs no head line.
				level++;
				if (level == 1 && children.Any())
				{
					this._stringBuilder.Append(string.Concat(new object[]
					{
					"-件号：",
					children.FirstOrDefault<BomJoinPartBase>().F3000,
					"\t 数量：",
					children.FirstOrDefault<BomJoinPartBase>().Qty,
					"\t OrDerId:",
					children.FirstOrDefault<BomJoinPartBase>().OrderId,
					"\t F3006",
					children.FirstOrDefault<BomJoinPartBase>().F3006,
					"\t F3007:",
					children.FirstOrDefault<BomJoinPartBase>().F3007,
					"\t F3008:",
					children.FirstOrDefault<BomJoinPartBase>().F3008,
					"\t BomRootGuid:",
					children.FirstOrDefault<BomJoinPartBase>().BomRootGuid,
					"\t ChildRootGuid:",
					children.FirstOrDefault<BomJoinPartBase>().ChildRootGuid,
					"\t PartGuid:",
					children.FirstOrDefault<BomJoinPartBase>().PartGuid,
					"\r\n"
					}));
				}
				foreach (BomJoinPartBase child in children)
				{
					// One dash per level, so rows found by the top call get "-" and their children
					// "--".
					string depthPrefix = string.Empty;
					for (int i = 0; i < level; i++)
					{
						depthPrefix += "-";
					}
					this._stringBuilder.Append(string.Concat(new object[]
					{
						depthPrefix,
						"件号：",
						child.F3000,
						"\t 数量：",
						child.Qty,
						"\t OrDerId:",
						child.OrderId,
						"\t F3006:",
						child.F3006,
						"\t F3007:",
						child.F3007,
						"\t F3008:",
						child.F3008,
						"\t BomRootGuid:",
						child.BomRootGuid,
						"\t ChildRootGuid:",
						child.ChildRootGuid,
						"\t PartGuid:",
						child.PartGuid,
						"\r\n"
					}));
					// Each child gets its own EdsBom built from parent; the child is appended to
					// its BomPaths, and it is added to dataBoms only if the child ends up a leaf.
					EdsBom edsBom = new EdsBom(parent);
					string loopName;
					string loopNo;
					// An F3014 of "AB(3)" with OrderId 5 gives loop name "AB_(5)" and loop number
					// "3"; both are also written back onto child.
					if (BomChange.TryGet3DLoopName_New(child.F3014, out loopName, out loopNo))
					{
						edsBom.LoopName = string.Concat(new object[]
						{
							loopName,
							"_(",
							child.OrderId,
							")"
						});
						
						edsBom.LoopNo = loopNo;
						child.LoopNo = edsBom.LoopNo;
						child.LoopName = edsBom.LoopName;
					}
                    // _allFm gathers each distinct non-empty F3007 value met anywhere in the walk.
                    if (!BusinessCommon.IsEmpty(child.F3007) && !this._allFm.Contains(child.F3007)) {
                        this._allFm.Add(child.F3007);
                    }
                    string fmNo = null;
					bool isMultiFm = false;
					double totalQty = BusinessCommon.GetQty(child.Qty) * count;
					bool isOriginalPart = true;
                    int j;
                    // Package parts are marked non-original, which ChildPartsSort uses to place
                    // them before original parts. The first package part on a path sets the path's
                    // FM number, records each ancestor in _deletePartNos and reports ancestors
                    // that already carry F3006 or F3007.
                    if (BusinessCommon.GetPackageType(child.F3100, child.F3007) == PackageIdentityType.PackagePart) {
						isOriginalPart = false;
						if (BusinessCommon.IsEmpty(parent.CurrentFMNo)) {
							child.LoopNo = edsBom.LoopNo;
							child.LoopName = edsBom.LoopName;
							fmNo = child.F3007;
							for (j = 0; j < parent.BomPaths.Count; j++) {
								// Keyed by the ancestor's ID, so an ancestor shared by several
								// package children is recorded once.
								if (!this._deletePartNos.ContainsKey(parent.BomPaths[j].ID)) {
									this._deletePartNos.Add(parent.BomPaths[j].ID, parent.BomPaths[j].PartGuid);
								}
                                // An ancestor with F3006 gives an A-type FM_TWOBYAE error and one
                                // with F3007 an E-type one; Exists keeps a single error per type,
                                // part number and drawing type, so repeated visits add nothing.
                                if (!BusinessCommon.IsEmpty(parent.BomPaths[j].F3006)) {
                                    ErrorBom errorBom = new ErrorBom();
                                    errorBom.DrawingTypeCode = DrawingTypeCode.A;
                                    errorBom.ErrorType = ErrorType.FM_TWOBYAE;
                                    errorBom.PartNo = parent.BomPaths[j].F3000;
									errorBom.PartPath = (from p in parent.BomPaths
									select p.F3000).ToList<string>();
									if (!this.ConvertErrors.Exists((ErrorBom p) => p.ErrorType == errorBom.ErrorType && p.PartNo == errorBom.PartNo && p.DrawingTypeCode == errorBom.DrawingTypeCode)) {
                                        this.ConvertErrors.Add(errorBom);
                                    }
                                }
                                if (!BusinessCommon.IsEmpty(parent.BomPaths[j].F3007)) {
                                    ErrorBom errorBom = new ErrorBom();
                                    errorBom.DrawingTypeCode = DrawingTypeCode.E;
                                    errorBom.ErrorType = ErrorType.FM_TWOBYAE;
                                    errorBom.PartNo = parent.BomPaths[j].F3000;
									errorBom.PartPath = (from p in parent.BomPaths
									select p.F3000).ToList<string>();
									if (!this.ConvertErrors.Exists((ErrorBom p) => p.ErrorType == errorBom.ErrorType && p.PartNo == errorBom.PartNo && p.DrawingTypeCode == errorBom.DrawingTypeCode)) {
                                        this.ConvertErrors.Add(errorBom);
                                    }
                                }
                            }
                        } else if (parent.CurrentFMNo != child.F3007 && parent.CurrentFMNo != "Other") {
                            if (BusinessCommon.IsEmpty(parent.CurrentFMNo))
	                            fmNo = child.F3007;
	                        else {
								string partName = child.F3000;
								// The name gains "(F3006,F3007,F3008)" when any of them is set,
								// e.g. "P1(,FM2,)" when only F3007 is "FM2".
								if (!BusinessCommon.IsEmpty(child.F3006) || !BusinessCommon.IsEmpty(child.F3008) || !BusinessCommon.IsEmpty(child.F3007)) {
	                                partName = string.Concat(new string[]
	                                {
										partName,
										"(",
										child.F3006,
										",",
										child.F3007,
										",",
										child.F3008,
										")"
	                                });
	                            }
	                            var item = new ErrorBom();
                                item.DrawingTypeCode = DrawingTypeCode.FM;
	                            item.ErrorType = ErrorType.FM_HASTWO;
								item.PartPath = (from p in parent.BomPaths
								select p.F3000).ToList<string>();
								item.PartPath.Add(partName);
								this.ConvertErrors.Add(item);
	                            isMultiFm = true;
	                        }
	                    }
                    }
                    // The path entry is a new BomJoinPartBase built from child, carrying the
                    // shared parent path data and the loop values set above.
                    var part = new BomJoinPartBase(child, true);
                    part.ParentPaths = parentPaths;
                    part.ParentPathBomId = parentPathBomIds;
                    part.IsOriginalPart = isOriginalPart;
					edsBom.BomPaths.Add(part);
                    edsBom.IsMultiFm = isMultiFm;
                    part.LoopName = edsBom.LoopName;
                    part.LoopNo = edsBom.LoopNo;
                    // Only a first package part sets CurrentFMNo here; otherwise it is left as
                    // constructed.
                    if (!BusinessCommon.IsEmpty(fmNo))
					{
						edsBom.CurrentFMNo = fmNo;
					}
					// For an FM drawing the first path entry is removed unless it is itself FM, so
					// BomPaths[0] supplies CurrentFMNo; IsFMAndPBODS makes the leaf handling below
					// also record the part in _ignorePartList under that FM number.
					if (child.DrawingTypeCode == (int)DrawingTypeCode.FM)
					{
						if (edsBom.BomPaths[0].DrawingTypeCode != (int)DrawingTypeCode.FM)
						{
							edsBom.BomPaths.RemoveAt(0);
						}
						edsBom.CurrentFMNo = edsBom.BomPaths[0].F3000;
						edsBom.IsFMAndPBODS = true;
					}
					else if (child.DrawingTypeCode == (int)DrawingTypeCode.PBODS && !this._pbodsParts.Exists((BomJoinPartBase p) => p.PartGuid == child.PartGuid))
					{
						// PBODS parts are collected once per PartGuid.
						this._pbodsParts.Add(part);
					}
					bool isStandardChild = false;
					Guid childRootGuid;
                    // Inside a standard subtree, or when F3012 is 2, the child's subtree root is
                    // the BomRootGuid of the first row whose ParentNumber is the child's part
                    // number, else GetStandardBomRoot's result; that subtree is then expanded as
                    // standard.
                    if ((isStandard || child.F3012 == 2))
                    {
                        BomJoinPartBase bomJoinPartBase = (from p in this._baseBoms
                                                           where p.ParentNumber == child.F3000
                                                           select p).FirstOrDefault<BomJoinPartBase>();
                        Guid? guid = (bomJoinPartBase != null) ? new Guid?(bomJoinPartBase.BomRootGuid) : this.GetStandardBomRoot(child);
                        isStandardChild = true;
                        // No root, or an empty GUID, means the child has no subtree: it is
                        // recorded as a leaf with its cumulative quantity and the loop moves on.
                        if (!guid.HasValue)
                        {
                            if (edsBom.IsFMAndPBODS)
                            {
                                this.SetIgnorePart(edsBom.CurrentFMNo, child.F3000, totalQty);
                            }
                            this.SetSourcePart(child.F3000, totalQty);
                            dataBoms.Add(edsBom);
                            continue;
                        }
                        if (guid == Guid.Empty)
                        {
                            if (edsBom.IsFMAndPBODS)
                            {
                                this.SetIgnorePart(edsBom.CurrentFMNo, child.F3000, totalQty);
                            }
                            this.SetSourcePart(child.F3000, totalQty);
                            dataBoms.Add(edsBom);
                            continue;
                        }
                        else
                        {
                            childRootGuid = guid.Value;
                        }
                    }
					else
					{
						// For ordinary parts a row matching both the part number and the child's
						// own ChildRootGuid is preferred; otherwise any row with that ParentNumber
						// is used.
						BomJoinPartBase bomJoinPartBase = (from p in this._baseBoms
						where p.ParentNumber == child.F3000 && p.BomRootGuid == child.ChildRootGuid
						select p).FirstOrDefault<BomJoinPartBase>() ?? (from p in this._baseBoms
						where p.ParentNumber == child.F3000
						select p).FirstOrDefault<BomJoinPartBase>();
						Guid? guid = (bomJoinPartBase == null) ? null : new Guid?(bomJoinPartBase.BomRootGuid);
						// Same leaf handling as in the standard branch when no row or an empty
						// root is found.
						if (!guid.HasValue)
						{
							if (edsBom.IsFMAndPBODS)
							{
								this.SetIgnorePart(edsBom.CurrentFMNo, child.F3000, totalQty);
							}
							this.SetSourcePart(child.F3000, totalQty);
							dataBoms.Add(edsBom);
							continue;
						}
						if (guid == Guid.Empty)
						{
							if (edsBom.IsFMAndPBODS)
							{
								this.SetIgnorePart(edsBom.CurrentFMNo, child.F3000, totalQty);
							}
							this.SetSourcePart(child.F3000, totalQty);
							dataBoms.Add(edsBom);
							continue;
						}
						else
						{
							childRootGuid = guid.Value;
						}
					}
                    // Paths deeper than 20 levels stop expanding and are recorded as leaves, which
                    // bounds the recursion even if the rows form a cycle.
                    if (level > 20)
                    {
                        if (edsBom.IsFMAndPBODS)
                        {
                            this.SetIgnorePart(edsBom.CurrentFMNo, child.F3000, totalQty);
                        }
                        this.SetSourcePart(child.F3000, totalQty);
                        dataBoms.Add(edsBom);
                        continue;
                    }

                    List<EdsBom> childDataBoms = this.MakeDataBoms(edsBom, childRootGuid, isStandardChild, totalQty, level);
					// A null result means the subtree produced nothing, so this child is kept as a
					// leaf instead.
					if (childDataBoms != null)
					{
						dataBoms.AddRange(childDataBoms);
					}
					else
					{
						if (edsBom.IsFMAndPBODS)
						{
							this.SetIgnorePart(edsBom.CurrentFMNo, child.F3000, totalQty);
						}
						this.SetSourcePart(child.F3000, totalQty);
						dataBoms.Add(edsBom);
					}
				}
				if (dataBoms.Count == 0)
				{
					return null;
				}
				return dataBoms;
			}
		}
		/// <summary>
		/// Splits a part number at the first "(" and the next ")", e.g. "XL01(2)" gives "XL01" and
		/// "2". Returns true whenever both brackets are present; otherwise false, with sourceNo
		/// equal to partNo and suffix "0".
		/// </summary>
		public static bool TryGet3DLoopName_New(string partNo, out string sourceNo, out string suffix)
		{
			sourceNo = partNo;
			suffix = "0";
			if (string.IsNullOrEmpty(partNo))
			{
				return false;
			}
			if (partNo.Contains("(") && partNo.Contains(")"))
			{
				string[] bracketParts = partNo.Split(new char[]
				{
					'('
				});
				if (bracketParts.Length > 1)
				{
					string[] suffixParts = bracketParts[1].Split(new char[]
					{
						')'
					});
					sourceNo = bracketParts[0];
					suffix = suffixParts[0];
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Adds qty to the running total for the part number, creating the entry on first sight.
		/// </summary>
		private void SetSourcePart(string childPartNo, double qty)
		{
			if (this._sourceBoms.ContainsKey(childPartNo))
			{
				this._sourceBoms[childPartNo] += qty;
				return;
			}
			this._sourceBoms.Add(childPartNo, qty);
		}
		/// <summary>
		/// Accumulates quantities in a two-level map, FM number then part number, creating the FM
		/// entry with its first part; currentFm must not be null, since Dictionary keys cannot be
		/// null.
		/// </summary>
		private void SetIgnorePart(string currentFm, string childPartNo, double qty)
		{
			if (this._ignorePartList.ContainsKey(currentFm))
			{
				if (this._ignorePartList[currentFm].ContainsKey(childPartNo))
				{
					this._ignorePartList[currentFm][childPartNo] += qty;
					return;
				}
				this._ignorePartList[currentFm].Add(childPartNo, qty);
				return;
			}
			else
			{
				var partQuantities = new Dictionary<string, double>();
                partQuantities.Add(childPartNo, qty);
                this._ignorePartList.Add(currentFm, partQuantities);
			}
		}
		/// <summary>
		/// Maps a path row into a ParentPathEntity: F3000 as part number, F3007 as FM number, F3006
		/// as MFG number and F3008 as enter number.
		/// </summary>
		private ParentPathEntity SetParentPath(BomJoinPartBase item)
		{
			return new ParentPathEntity
			{
				PartNo = item.F3000,
				DrawingTypeCode = item.DrawingTypeCode,
				FmNo = item.F3007,
				MfgNo = item.F3006,
				EnterNo = item.F3008,
				OrderId = item.OrderId
			};
		}
		/// <summary>
		/// Walks the converted package tree depth first, sorting and numbering each level while
		/// pruning some PBODS nodes and balancing quantities; count is bom's cumulative quantity,
		/// multiplied by each child's Qty as in MakeDataBoms.
		/// </summary>
		private void SortChilds(BomJoinPartBase bom, bool needSplitPackage, double count)
		{
			if (bom.ChildParts.Count == 0)
			{
				return;
			}
			bom.ChildParts = this.ChildPartsSort(bom.ChildParts);
			int orderId = 0;
			int i = 0;
			// i advances only for kept children; removing a child shifts the next one into
			// position i, so the loop must not increment then.
			while (i < bom.ChildParts.Count)
			{
				BomJoinPartBase child = bom.ChildParts[i];
				double totalQty = BusinessCommon.GetQty(child.Qty) * count;
				// A child is dropped only when the PET standard flag is off, splitting is
				// requested, it is a PBODS drawing and none of its children has an F3007 value,
				// which includes having no children.
				if (this._PETStandardRun || !needSplitPackage || child.DrawingTypeCode != (int)DrawingTypeCode.PBODS || (child.ChildParts.Count != 0 && child.ChildParts.Count((BomJoinPartBase p) => !BusinessCommon.IsEmpty(p.F3007)) != 0))
				{
					// Leaves add their cumulative quantity to _transformedBoms, the manufacturing
					// side that VerifyPackingQuantity compares.
					if (child.ChildParts.Count == 0)
					{
						if (this._transformedBoms.ContainsKey(child.F3000))
						{
							this._transformedBoms[child.F3000] += totalQty;
						}
						else
						{
							this._transformedBoms.Add(child.F3000, totalQty);
						}
					}
					// A kept A, E, FM, WS, EC or PBODS node that has children and appears in
					// _sourceBoms has its cumulative quantity subtracted there; an entry of 2 with
					// totalQty 2 nets to 0, which VerifyPackingQuantity then drops.
					if (new int[]
					{
						(int)DrawingTypeCode.A,
						(int)DrawingTypeCode.E,
						(int)DrawingTypeCode.FM,
						(int)DrawingTypeCode.WS,
						(int)DrawingTypeCode.EC,
						(int)DrawingTypeCode.PBODS
					}.Contains(child.DrawingTypeCode) && this._sourceBoms.ContainsKey(child.F3000) && child.ChildParts.Count > 0)
					{
						this._sourceBoms[child.F3000] -= totalQty;
					}
					i++;
					// A child named "Other" gets order 999 wherever it sits; the rest are numbered
					// 1, 2, 3 in sorted order, skipping it.
					if (child.F3000 == "Other")
					{
						child.OrderId = 999;
					}
					else
					{
						orderId++;
						child.OrderId = orderId;
					}
					this.SortChilds(child, needSplitPackage, totalQty);
					continue;
				}
				// A dropped node and its direct children leave _sourceBoms: the node by totalQty
				// and each child by totalQty times its Qty, e.g. 2 times 3 gives 6. Deeper
				// descendants are not visited.
				bom.ChildParts.Remove(child);
				if (this._sourceBoms.ContainsKey(child.F3000))
				{
					this._sourceBoms[child.F3000] -= totalQty;
				}
				foreach (BomJoinPartBase grandchild in from item in child.ChildParts
				where this._sourceBoms.ContainsKey(item.F3000)
				select item)
				{
					this._sourceBoms[grandchild.F3000] -= totalQty * BusinessCommon.GetQty(grandchild.Qty);
				}
			}
		}
		/// <summary>
		/// Returns a new list: non-original (package) parts first, then original parts, each group
		/// ordered by F3000 with the default string comparer.
		/// </summary>
		private List<BomJoinPartBase> ChildPartsSort(List<BomJoinPartBase> childParts)
		{
			if (childParts.Count == 0)
			{
				return new List<BomJoinPartBase>();
			}
			List<BomJoinPartBase> sortedParts = (from p in childParts
			where !p.IsOriginalPart
			select p).OrderBy((BomJoinPartBase p) => p.F3000).ToList<BomJoinPartBase>();
			List<BomJoinPartBase> originalParts = (from p in childParts
			where p.IsOriginalPart
			select p).OrderBy((BomJoinPartBase p) => p.F3000).ToList<BomJoinPartBase>();
			if (originalParts.Count > 0)
			{
				sortedParts.AddRange(originalParts);
			}
			return sortedParts;
		}
		/// <summary>
		/// Compares two part trees on the property names from GetProperty; only descendants are
		/// compared, not source and target themselves.
		/// </summary>
		private bool IsSamePart(BomJoinPartBase source, BomJoinPartBase target)
		{
			List<string> property = this.GetProperty();
			return BomChange.Recursion(source, target, property, false);
		}
		/// <summary>
		/// Two leaves match. Otherwise both need the same non-zero child count, and each source
		/// child needs a target child with the same PartGuid whose properties and subtree match in
		/// turn; the first failure stops the scan.
		/// </summary>
		private static bool Recursion(BomJoinPartBase source, BomJoinPartBase target, List<string> propertys, bool result)
		{
			if (source.ChildParts.Count > 0 && target.ChildParts.Count > 0 && source.ChildParts.Count == target.ChildParts.Count)
			{
				foreach (BomJoinPartBase sourceChild in source.ChildParts)
				{
					// With no PartGuid match this is null, which Judgement reports as a mismatch.
					BomJoinPartBase targetChild = target.ChildParts.FirstOrDefault((BomJoinPartBase p) => p.PartGuid == sourceChild.PartGuid);
					if (BomChange.Judgement(sourceChild, targetChild, propertys, result))
					{
						if (!BomChange.Recursion(sourceChild, targetChild, propertys, result))
						{
							result = false;
							break;
						}
						result = true;
					}
					else
					{
						result = false;
						break;
					}
				}
			}
			else if (source.ChildParts.Count == 0 && target.ChildParts.Count == 0)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Reads each named property by reflection on both objects. A name missing on both, or two
		/// null values, counts as a match; a name missing on one side, one null value, or values
		/// unequal by Equals ends with false. With no names the incoming result is returned
		/// unchanged.
		/// </summary>
		private static bool Judgement(BomJoinPartBase source, BomJoinPartBase target, List<string> propertys, bool result)
		{
			if (source == null || target == null)
			{
				return false;
			}
			foreach (string propertyName in propertys)
			{
				System.Reflection.PropertyInfo sourceProperty = source.GetType().GetProperties().FirstOrDefault((System.Reflection.PropertyInfo p) => p.Name == propertyName);
				System.Reflection.PropertyInfo targetProperty = target.GetType().GetProperties().FirstOrDefault((System.Reflection.PropertyInfo p) => p.Name == propertyName);
				if (sourceProperty == null && targetProperty == null)
				{
					result = true;
				}
				else
				{
					if (sourceProperty == null || targetProperty == null)
					{
						result = false;
						break;
					}
					object sourceValue = sourceProperty.GetValue(source, null);
					object targetValue = targetProperty.GetValue(target, null);
					if (sourceValue == null && targetValue == null)
					{
						result = true;
					}
					else
					{
						if (sourceValue == null || targetValue == null)
						{
							result = false;
							break;
						}
						if (!sourceValue.Equals(targetValue))
						{
							result = false;
							break;
						}
						result = true;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Merges both comma-separated settings into one list of property names; entries are kept
		/// as split, so " F3007" with a space matches no property, and an empty setting adds
		/// nothing.
		/// </summary>
		private List<string> GetProperty()
		{
			List<string> list = new List<string>();
			if (!string.IsNullOrEmpty(this.BomGuidCreateProp))
			{
				list.AddRange(this.BomGuidCreateProp.Split(new char[]
				{
					','
				}));
			}
			if (!string.IsNullOrEmpty(this.PartGuidCreateProp))
			{
				list.AddRange(this.PartGuidCreateProp.Split(new char[]
				{
					','
				}));
			}
			return list;
		}
		/// <summary>
		/// Finds an insertion index for b in a list ordered by F3000 under ordinal comparison: 0
		/// for an empty list, a null b or a b before a[0]; otherwise the first index whose F3000 is
		/// greater, e.g. "D" in ["A","C","E"] gives 2.
		/// </summary>
		public int IndexOfB(List<BomJoinPartBase> a, BomJoinPartBase b)
		{
			foreach (BomJoinPartBase current in a)
			{
				if (b == null || (a.Count > 0 && string.CompareOrdinal(b.F3000, a[0].F3000) < 0))
				{
					return 0;
				}
				for (int i = 0; i < a.Count; i++)
				{
					if (string.CompareOrdinal(b.F3000, a[i].F3000) < 0)
					{
						return i;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Parses the existing reason text, adds one entry per recognised type with partNo as its
		/// argument and serializes it back. UNSTANDARD_CHILD and DLLFILE_AND_PART_NOFOUND use no
		/// group, DIFFERENTMP and DIFFERENTLIST their own configuration groups; other types add
		/// nothing.
		/// </summary>
		public static string GetUnStandardReson(string unStandardReason, string partNo, List<PartUnStandardType> partUnStandardTypes)
		{
			string configurationGroup = string.Empty;
			UnStandardReasons unStandardReasons = UnStandardReasons.CoverXmlTorReasons(unStandardReason);
			foreach (PartUnStandardType unStandardType in partUnStandardTypes)
			{
				if (unStandardType == PartUnStandardType.UNSTANDARD_CHILD)
				{
					unStandardReasons.Add(string.Empty, (int)unStandardType, new string[]
					{
						partNo
					});
				}
				if (unStandardType == PartUnStandardType.DLLFILE_AND_PART_NOFOUND)
				{
					unStandardReasons.Add(string.Empty, (int)unStandardType, new string[]
					{
						partNo
					});
				}
				if (unStandardType == PartUnStandardType.DIFFERENTMP)
				{
					configurationGroup = "MFGAssemblyNoConditionMP";
					unStandardReasons.Add(configurationGroup, (int)unStandardType, new string[]
					{
						partNo
					});
				}
				if (unStandardType == PartUnStandardType.DIFFERENTLIST)
				{
					configurationGroup = "MFGAssemblyNoCondition";
					unStandardReasons.Add(configurationGroup, (int)unStandardType, new string[]
					{
						partNo
					});
				}
			}
			return unStandardReasons.GetXMLString();
		}
		/// <summary>
		/// Compares design quantities in _sourceBoms with manufacturing quantities in
		/// _transformedBoms, rebuilding VerifyQuantityResult and adding one ConvertErrors entry per
		/// difference.
		/// </summary>
		private void VerifyPackingQuantity()
		{
			this.VerifyQuantityResult = new Dictionary<string, KeyValuePair<double, double>>();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("设计件号数量与制造号数量不一致的件号：\r\n");
			// Entries within 1E-10 of zero are removed from both maps, so parts whose additions
			// and subtractions cancel go unreported; both fields are replaced by new dictionaries.
			this._sourceBoms = this._sourceBoms.Where((KeyValuePair<string, double> p) => Math.Abs(p.Value) > 1E-10).ToDictionary((KeyValuePair<string, double> p) => p.Key, (KeyValuePair<string, double> p) => p.Value);
			this._transformedBoms = this._transformedBoms.Where((KeyValuePair<string, double> p) => Math.Abs(p.Value) > 1E-10).ToDictionary((KeyValuePair<string, double> p) => p.Key, (KeyValuePair<string, double> p) => p.Value);
			// Result pairs are (design, manufacturing): a part only in the design map gets (value,
			// 0) and Part_NotExistMBom, one only in the manufacturing map gets (0, value) and
			// Part_NotExistDesignBom.
			foreach (KeyValuePair<string, double> sourceBom in this._sourceBoms.Where((KeyValuePair<string, double> p) => !this._transformedBoms.ContainsKey(p.Key)))
			{
				stringBuilder.Append("件号：");
				stringBuilder.Append(sourceBom.Key);
				stringBuilder.Append("在制造Bom中不存在。\r\n");
				this.VerifyQuantityResult.Add(sourceBom.Key, new KeyValuePair<double, double>(sourceBom.Value, 0));
				ErrorBom item = new ErrorBom
				{
					PartNo = sourceBom.Key,
					ErrorType = ErrorType.Part_NotExistMBom,
					ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>()
				};
				item.ErrorQuantityList.Add(sourceBom.Key, new KeyValuePair<double, double>(sourceBom.Value, 0));
				this.ConvertErrors.Add(item);
			}
			foreach (KeyValuePair<string, double> transformedBom in this._transformedBoms.Where((KeyValuePair<string, double> p) => !this._sourceBoms.ContainsKey(p.Key)))
			{
				stringBuilder.Append("件号：");
				stringBuilder.Append(transformedBom.Key);
				stringBuilder.Append("在设计Bom中不存在。\r\n");
				this.VerifyQuantityResult.Add(transformedBom.Key, new KeyValuePair<double, double>(0, transformedBom.Value));
				ErrorBom item = new ErrorBom
				{
					PartNo = transformedBom.Key,
					ErrorType = ErrorType.Part_NotExistDesignBom,
					ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>()
				};
				item.ErrorQuantityList.Add(transformedBom.Key, new KeyValuePair<double, double>(0, transformedBom.Value));
				this.ConvertErrors.Add(item);
			}
			foreach (KeyValuePair<string, double> transformedBom in this._transformedBoms)
			{
				if (this._sourceBoms.ContainsKey(transformedBom.Key))
				{
					// Parts in both maps are reported when they differ by 1E-10 or more, e.g.
					// design 4 and manufacturing 3 give Part_Quantity with (4, 3).
					if (!(Math.Abs(transformedBom.Value - this._sourceBoms[transformedBom.Key]) < 1E-10))
					{
						stringBuilder.Append("件号：");
						stringBuilder.Append(transformedBom.Key);
						stringBuilder.Append("设计件号数量：\t");
						stringBuilder.Append(this._sourceBoms[transformedBom.Key]);
						stringBuilder.Append("\t");
						stringBuilder.Append("制造件号数量：\t");
						stringBuilder.Append(transformedBom.Value);
						stringBuilder.Append("\r\n");
						this.VerifyQuantityResult.Add(transformedBom.Key, new KeyValuePair<double, double>(this._sourceBoms[transformedBom.Key], transformedBom.Value));
						ErrorBom item = new ErrorBom
						{
							PartNo = transformedBom.Key,
							ErrorType = ErrorType.Part_Quantity,
							ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>()
						};
						item.ErrorQuantityList.Add(transformedBom.Key, new KeyValuePair<double, double>(this._sourceBoms[transformedBom.Key], transformedBom.Value));
						this.ConvertErrors.Add(item);
					}
				}
			}
			// With no discrepancies the collected header is discarded and only the success message
			// is logged.
			if (this.VerifyQuantityResult.Count == 0)
			{
				stringBuilder = new StringBuilder();
				stringBuilder.Append("数据无问题，设计件号数量与制造件号数量相同。");
			}
			WritingLog(stringBuilder.ToString(), LogType.PackageLog);
		}
		/// <summary>
		/// Reports only whether obj parses as a double under the current culture's default rules;
		/// the parsed value is discarded, and null gives false.
		/// </summary>
		public bool ConvertToDouble(string obj)
		{
			return double.TryParse(obj, out _);
		}
		private void FindSampleLoopPaths()
        {
            var filter = new {
                loopNo = "XL0101A_A1(2)",
                index = 1
            };
			foreach (EdsBom current in (from p in this._dataBoms
			where p.LoopNo == filter.loopNo
			select p).ToList<EdsBom>()) {
			}
		}
	}
}
