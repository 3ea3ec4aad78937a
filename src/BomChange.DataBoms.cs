using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jalnovik.EDS.ConvertToPackage
{
public partial class BomChange
	{
		private List<EdsBom> MakeDataBoms(EdsBom parent, Guid bomRootGuid, bool isStandard, double count, int level)
		{
			List<EdsBom> list = new List<EdsBom>();
			IEnumerable<BomJoinPartBase> enumerable = from p in this._baseBoms
			where p.BomRootGuid == bomRootGuid
			select p;
			// A standard part with no rows of its own falls back to the standard structure for its
			// root.
			if (isStandard && (enumerable == null || enumerable.Count<BomJoinPartBase>() == 0))
			{
				enumerable = this.GetStandardBoms(bomRootGuid);
			}
			// A null sequence returns null, which tells the caller this node has no children.
			if (enumerable == null)
			{
				if (list.Count == 0)
				{
					return null;
				}
				return list;
			}
			else
			{
				Dictionary<int, List<ParentPathEntity>> dictionary = new Dictionary<int, List<ParentPathEntity>>();
				List<object> list2 = new List<object>();
				// The parent's path is copied into level 1 of the path dictionary, and its BomIDs
				// are copied in the same order, so every child built in this call shares the same
				// lineage.
				if (parent.BomPaths.Count != 0)
				{
					List<ParentPathEntity> list3 = new List<ParentPathEntity>();
					foreach (BomJoinPartBase current in parent.BomPaths)
					{
						list3.Add(this.SetParentPath(current));
						list2.Add(current.BomID);
					}
					dictionary.Add(1, list3);
				}
				// Level is raised before logging, so the top call logs at level 1, and the dash
				// prefix of each line shows the depth. A root with no rows logs no head line.
				level++;
				if (level == 1 && enumerable.Any())
				{
					this._stringBuilder.Append(string.Concat(new object[]
					{
					"-件号：",
					enumerable.FirstOrDefault<BomJoinPartBase>().F3000,
					"\t 数量：",
					enumerable.FirstOrDefault<BomJoinPartBase>().Qty,
					"\t OrDerId:",
					enumerable.FirstOrDefault<BomJoinPartBase>().OrderId,
					"\t F3006",
					enumerable.FirstOrDefault<BomJoinPartBase>().F3006,
					"\t F3007:",
					enumerable.FirstOrDefault<BomJoinPartBase>().F3007,
					"\t F3008:",
					enumerable.FirstOrDefault<BomJoinPartBase>().F3008,
					"\t BomRootGuid:",
					enumerable.FirstOrDefault<BomJoinPartBase>().BomRootGuid,
					"\t ChildRootGuid:",
					enumerable.FirstOrDefault<BomJoinPartBase>().ChildRootGuid,
					"\t PartGuid:",
					enumerable.FirstOrDefault<BomJoinPartBase>().PartGuid,
					"\r\n"
					}));
				}
				foreach (BomJoinPartBase current2 in enumerable)
				{
					string text = string.Empty;
					for (int i = 0; i < level; i++)
					{
						text += "-";
					}
					this._stringBuilder.Append(string.Concat(new object[]
					{
						text,
						"件号：",
						current2.F3000,
						"\t 数量：",
						current2.Qty,
						"\t OrDerId:",
						current2.OrderId,
						"\t F3006:",
						current2.F3006,
						"\t F3007:",
						current2.F3007,
						"\t F3008:",
						current2.F3008,
						"\t BomRootGuid:",
						current2.BomRootGuid,
						"\t ChildRootGuid:",
						current2.ChildRootGuid,
						"\t PartGuid:",
						current2.PartGuid,
						"\r\n"
					}));
					EdsBom edsBom = new EdsBom(parent);
					string loopName;
					string loopNo;
					// The loop name gets the order id in brackets, so equal loop names under
					// different orders stay apart.
					if (BomChange.TryGet3DLoopName_New(current2.F3014, out loopName, out loopNo))
					{
						edsBom.LoopName = string.Concat(new object[]
						{
							loopName,
							"_(",
							current2.OrderId,
							")"
						});
						
						edsBom.LoopNo = loopNo;
						current2.LoopNo = edsBom.LoopNo;
						current2.LoopName = edsBom.LoopName;
					}
                    if (!BusinessCommon.IsEmpty(current2.F3007) && !this._allFm.Contains(current2.F3007)) {
                        this._allFm.Add(current2.F3007);
                    }
                    string text2 = null;
					bool add = false;
					// The child's own quantity times the count passed from above gives the total
					// the whole tree needs; the same number feeds every source or ignore total
					// recorded for this child.
					double num = BusinessCommon.GetQty(current2.Qty) * count;
					bool flag = true;
                    int j;
                    // A package-type function module starts a new package only when no module is
                    // set on the current branch; every ancestor on the path is then queued for
                    // deletion, and any ancestor that already carries F3006 or F3007 is reported
                    // once per part number and drawing type.
                    if (BusinessCommon.GetPackageType(current2.F3100, current2.F3007) == PackageIdentityType.PackagePart) {
						flag = false;
						if (BusinessCommon.IsEmpty(parent.CurrentFMNo)) {
							current2.LoopNo = edsBom.LoopNo;
							current2.LoopName = edsBom.LoopName;
							text2 = current2.F3007;
							for (j = 0; j < parent.BomPaths.Count; j++) {
								if (!this._deletePartNos.ContainsKey(parent.BomPaths[j].ID)) {
									this._deletePartNos.Add(parent.BomPaths[j].ID, parent.BomPaths[j].PartGuid);
								}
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
                        } else if (parent.CurrentFMNo != current2.F3007 && parent.CurrentFMNo != "Other") {
                            if (BusinessCommon.IsEmpty(parent.CurrentFMNo))
	                            text2 = current2.F3007;
	                        else {
								string text3 = current2.F3000;
								if (!BusinessCommon.IsEmpty(current2.F3006) || !BusinessCommon.IsEmpty(current2.F3008) || !BusinessCommon.IsEmpty(current2.F3007)) {
	                                text3 = string.Concat(new string[]
	                                {
										text3,
										"(",
										current2.F3006,
										",",
										current2.F3007,
										",",
										current2.F3008,
										")"
	                                });
	                            }
	                            var item = new ErrorBom();
                                item.DrawingTypeCode = DrawingTypeCode.FM;
	                            item.ErrorType = ErrorType.FM_HASTWO;
								item.PartPath = (from p in parent.BomPaths
								select p.F3000).ToList<string>();
								item.PartPath.Add(text3);
								this.ConvertErrors.Add(item);
	                            add = true;
	                        }
	                    }
                    }
                    var temp = new BomJoinPartBase(current2, true);
                    temp.ParentPaths = dictionary;
                    temp.ParentPathBomId = list2;
                    temp.IsOriginalPart = flag;
					edsBom.BomPaths.Add(temp);
                    edsBom.IsMultiFm = add;
                    temp.LoopName = edsBom.LoopName;
                    temp.LoopNo = edsBom.LoopNo;
                    if (!BusinessCommon.IsEmpty(text2))
					{
						edsBom.CurrentFMNo = text2;
					}
					// For drawing type 700 the first path entry is dropped unless it is itself
					// type 700; the module number then becomes that entry's part number. This
					// assumes the path holds a 700 entry at index 0 or 1.
					if (current2.DrawingTypeCode == (int)DrawingTypeCode.FM)
					{
						if (edsBom.BomPaths[0].DrawingTypeCode != (int)DrawingTypeCode.FM)
						{
							edsBom.BomPaths.RemoveAt(0);
						}
						edsBom.CurrentFMNo = edsBom.BomPaths[0].F3000;
						edsBom.IsFMAndPBODS = true;
					}
					else if (current2.DrawingTypeCode == (int)DrawingTypeCode.PBODS && !this._pbodsParts.Exists((BomJoinPartBase p) => p.PartGuid == current2.PartGuid))
					{
						this._pbodsParts.Add(temp);
					}
					bool flag2 = false;
					Guid value;
                    // Standard parts, and parts with F3012 equal to 2, look up their child
                    // structure first by parent number alone and then through GetStandardBomRoot;
                    // the result marks the next level as standard.
                    if ((isStandard || current2.F3012 == 2))
                    {
                        BomJoinPartBase bomJoinPartBase = (from p in this._baseBoms
                                                           where p.ParentNumber == current2.F3000
                                                           select p).FirstOrDefault<BomJoinPartBase>();
                        Guid? guid = (bomJoinPartBase != null) ? new Guid?(bomJoinPartBase.BomRootGuid) : this.GetStandardBomRoot(current2);
                        flag2 = true;
                        // With no child root, or an empty Guid, the part is a leaf: its quantity
                        // goes to the source totals and the node is kept in the result.
                        if (!guid.HasValue)
                        {
                            if (edsBom.IsFMAndPBODS)
                            {
                                this.SetIgnorePart(edsBom.CurrentFMNo, current2.F3000, num);
                            }
                            this.SetSourcePart(current2.F3000, num);
                            list.Add(edsBom);
                            continue;
                        }
                        if (guid == Guid.Empty)
                        {
                            if (edsBom.IsFMAndPBODS)
                            {
                                this.SetIgnorePart(edsBom.CurrentFMNo, current2.F3000, num);
                            }
                            this.SetSourcePart(current2.F3000, num);
                            list.Add(edsBom);
                            continue;
                        }
                        else
                        {
                            value = guid.Value;
                        }
                    }
					else
					{
						// Non-standard parts prefer the child root that matches both parent number
						// and ChildRootGuid, and fall back to a match on parent number alone.
						BomJoinPartBase bomJoinPartBase = (from p in this._baseBoms
						where p.ParentNumber == current2.F3000 && p.BomRootGuid == current2.ChildRootGuid
						select p).FirstOrDefault<BomJoinPartBase>() ?? (from p in this._baseBoms
						where p.ParentNumber == current2.F3000
						select p).FirstOrDefault<BomJoinPartBase>();
						Guid? guid = (bomJoinPartBase == null) ? null : new Guid?(bomJoinPartBase.BomRootGuid);
						if (!guid.HasValue)
						{
							if (edsBom.IsFMAndPBODS)
							{
								this.SetIgnorePart(edsBom.CurrentFMNo, current2.F3000, num);
							}
							this.SetSourcePart(current2.F3000, num);
							list.Add(edsBom);
							continue;
						}
						if (guid == Guid.Empty)
						{
							if (edsBom.IsFMAndPBODS)
							{
								this.SetIgnorePart(edsBom.CurrentFMNo, current2.F3000, num);
							}
							this.SetSourcePart(current2.F3000, num);
							list.Add(edsBom);
							continue;
						}
						else
						{
							value = guid.Value;
						}
					}
                    // Nesting is capped at 20 levels; deeper parts are booked as leaves with their
                    // total, so a cyclic or very deep structure stops here and does not recurse
                    // without end.
                    if (level > 20)
                    {
                        if (edsBom.IsFMAndPBODS)
                        {
                            this.SetIgnorePart(edsBom.CurrentFMNo, current2.F3000, num);
                        }
                        this.SetSourcePart(current2.F3000, num);
                        list.Add(edsBom);
                        continue;
                    }

                    // Recursion carries the multiplied quantity down, so a grandchild's total is
                    // the product of every quantity on its path; for example 2 per parent, 3 per
                    // child and a count of 4 gives 24.
                    List<EdsBom> list5 = this.MakeDataBoms(edsBom, value, flag2, num, level);
					// A null result means the child produced no nodes, so the part is booked as a
					// leaf here and its quantity is not lost.
					if (list5 != null)
					{
						list.AddRange(list5);
					}
					else
					{
						if (edsBom.IsFMAndPBODS)
						{
							this.SetIgnorePart(edsBom.CurrentFMNo, current2.F3000, num);
						}
						this.SetSourcePart(current2.F3000, num);
						list.Add(edsBom);
					}
				}
				// An empty list also becomes null, so the caller handles "no children" in only one
				// way.
				if (list.Count == 0)
				{
					return null;
				}
				return list;
			}
		}
		/// <summary>
		/// The text before the first '(' becomes sourceNo, and the text between it and the next ')'
		/// becomes the suffix; "AB(3)" gives "AB" and "3". Without both brackets it returns false,
		/// with sourceNo set to the input and the suffix set to "0".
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
				string[] array = partNo.Split(new char[]
				{
					'('
				});
				if (array.Length > 1)
				{
					string[] array2 = array[1].Split(new char[]
					{
						')'
					});
					sourceNo = array[0];
					suffix = array2[0];
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Adds to a running total per part number, so a part reached by several paths sums all of
		/// its quantities.
		/// </summary>
		private void SetSourcePart(string childPartNo, double tempQty)
		{
			if (this._sourceBoms.ContainsKey(childPartNo))
			{
				this._sourceBoms[childPartNo] += tempQty;
				return;
			}
			this._sourceBoms.Add(childPartNo, tempQty);
		}
		/// <summary>
		/// The same running total, kept per function module and then per part number.
		/// </summary>
		private void SetIgnorePart(string currentFm, string childPartNo, double tempQty)
		{
			if (this._ignorePartList.ContainsKey(currentFm))
			{
				if (this._ignorePartList[currentFm].ContainsKey(childPartNo))
				{
					this._ignorePartList[currentFm][childPartNo] += tempQty;
					return;
				}
				this._ignorePartList[currentFm].Add(childPartNo, tempQty);
				return;
			}
			else
			{
				var temp = new Dictionary<string, double>();
                temp.Add(childPartNo, tempQty);
                this._ignorePartList.Add(currentFm, temp);
			}
		}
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
		private void SortChilds(BomJoinPartBase bom, bool needSplitPackage, double count)
		{
			if (bom.ChildParts.Count == 0)
			{
				return;
			}
			bom.ChildParts = this.ChildPartsSort(bom.ChildParts);
			int num = 0;
			int i = 0;
			while (i < bom.ChildParts.Count)
			{
				BomJoinPartBase bomJoinPartBase = bom.ChildParts[i];
				double num3 = BusinessCommon.GetQty(bomJoinPartBase.Qty) * count;
				// A type 130 child is kept only when PET standard runs are set, when no package
				// split is asked for, or when one of its children carries a module number;
				// otherwise it is removed and its quantities are taken back out of the source
				// totals.
				if (this._PETStandardRun || !needSplitPackage || bomJoinPartBase.DrawingTypeCode != (int)DrawingTypeCode.PBODS || (bomJoinPartBase.ChildParts.Count != 0 && bomJoinPartBase.ChildParts.Count((BomJoinPartBase p) => !BusinessCommon.IsEmpty(p.F3007)) != 0))
				{
					// Only leaves count toward the converted totals, to match how source totals
					// are booked in MakeDataBoms.
					if (bomJoinPartBase.ChildParts.Count == 0)
					{
						if (this._transformedBoms.ContainsKey(bomJoinPartBase.F3000))
						{
							this._transformedBoms[bomJoinPartBase.F3000] += num3;
						}
						else
						{
							this._transformedBoms.Add(bomJoinPartBase.F3000, num3);
						}
					}
					// Assembly-type parts that still have children were booked as leaves on the
					// source side, so their own quantity is subtracted again to keep both sides
					// equal.
					if (new int[]
					{
						(int)DrawingTypeCode.A,
						(int)DrawingTypeCode.E,
						(int)DrawingTypeCode.FM,
						(int)DrawingTypeCode.WS,
						(int)DrawingTypeCode.EC,
						(int)DrawingTypeCode.PBODS
					}.Contains(bomJoinPartBase.DrawingTypeCode) && this._sourceBoms.ContainsKey(bomJoinPartBase.F3000) && bomJoinPartBase.ChildParts.Count > 0)
					{
						this._sourceBoms[bomJoinPartBase.F3000] -= num3;
					}
					// The index moves on only when a child is kept; after a removal the same index
					// now points at the next child.
					i++;
					// "Other" always sorts to order 999, and the remaining children are numbered
					// 1, 2, 3 and so on, after sorting.
					if (bomJoinPartBase.F3000 == "Other")
					{
						bomJoinPartBase.OrderId = 999;
					}
					else
					{
						num++;
						bomJoinPartBase.OrderId = num;
					}
					this.SortChilds(bomJoinPartBase, needSplitPackage, num3);
					continue;
				}
				bom.ChildParts.Remove(bomJoinPartBase);
				if (this._sourceBoms.ContainsKey(bomJoinPartBase.F3000))
				{
					this._sourceBoms[bomJoinPartBase.F3000] -= num3;
				}
				// The removed part's direct children have their totals reduced by the parent total
				// times their own quantity; only one level below is adjusted.
				foreach (BomJoinPartBase current in from item in bomJoinPartBase.ChildParts
				where this._sourceBoms.ContainsKey(item.F3000)
				select item)
				{
					this._sourceBoms[current.F3000] -= num3 * BusinessCommon.GetQty(current.Qty);
				}
			}
		}
		/// <summary>
		/// Parts that are not original come first, then original ones, each sorted by part number.
		/// </summary>
		private List<BomJoinPartBase> ChildPartsSort(List<BomJoinPartBase> childParts)
		{
			if (childParts.Count == 0)
			{
				return new List<BomJoinPartBase>();
			}
			List<BomJoinPartBase> list = (from p in childParts
			where !p.IsOriginalPart
			select p).OrderBy((BomJoinPartBase p) => p.F3000).ToList<BomJoinPartBase>();
			List<BomJoinPartBase> list2 = (from p in childParts
			where p.IsOriginalPart
			select p).OrderBy((BomJoinPartBase p) => p.F3000).ToList<BomJoinPartBase>();
			if (list2.Count > 0)
			{
				list.AddRange(list2);
			}
			return list;
		}
		private bool IsSamePart(BomJoinPartBase source, BomJoinPartBase target)
		{
			List<string> property = this.GetProperty();
			return BomChange.Recursion(source, target, property, false);
		}
		/// <summary>
		/// Two nodes match only when each child is found in the other by PartGuid with equal
		/// compared properties, all the way down; differing child counts, or one side being empty,
		/// give false.
		/// </summary>
		private static bool Recursion(BomJoinPartBase source, BomJoinPartBase target, List<string> propertys, bool result)
		{
			if (source.ChildParts.Count > 0 && target.ChildParts.Count > 0 && source.ChildParts.Count == target.ChildParts.Count)
			{
				foreach (BomJoinPartBase current in source.ChildParts)
				{
					BomJoinPartBase target2 = target.ChildParts.FirstOrDefault((BomJoinPartBase p) => p.PartGuid == current.PartGuid);
					if (BomChange.Judgement(current, target2, propertys, result))
					{
						if (!BomChange.Recursion(current, target2, propertys, result))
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
		/// Properties missing on both sides, or null on both sides, count as equal; a property
		/// missing on only one side, or unequal values, stop at false. With an empty list the
		/// incoming result is returned.
		/// </summary>
		private static bool Judgement(BomJoinPartBase source, BomJoinPartBase target, List<string> propertys, bool result)
		{
			if (source == null || target == null)
			{
				return false;
			}
			foreach (string current in propertys)
			{
				System.Reflection.PropertyInfo propertyInfo = source.GetType().GetProperties().FirstOrDefault((System.Reflection.PropertyInfo p) => p.Name == current);
				System.Reflection.PropertyInfo propertyInfo2 = target.GetType().GetProperties().FirstOrDefault((System.Reflection.PropertyInfo p) => p.Name == current);
				if (propertyInfo == null && propertyInfo2 == null)
				{
					result = true;
				}
				else
				{
					if (propertyInfo == null || propertyInfo2 == null)
					{
						result = false;
						break;
					}
					object value = propertyInfo.GetValue(source, null);
					object value2 = propertyInfo2.GetValue(target, null);
					if (value == null && value2 == null)
					{
						result = true;
					}
					else
					{
						if (value == null || value2 == null)
						{
							result = false;
							break;
						}
						if (!value.Equals(value2))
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
		/// Both settings are comma-separated property names; the pieces are not trimmed, so a space
		/// next to a comma is part of the name.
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
		public static string GetUnStandardReson(string unStandardReason, string partNo, List<PartUnStandardType> partUnStandardTypes)
		{
			string configurationGroup = string.Empty;
			UnStandardReasons unStandardReasons = UnStandardReasons.CoverXmlTorReasons(unStandardReason);
			foreach (PartUnStandardType current in partUnStandardTypes)
			{
				if (current == PartUnStandardType.UNSTANDARD_CHILD)
				{
					unStandardReasons.Add(string.Empty, (int)current, new string[]
					{
						partNo
					});
				}
				if (current == PartUnStandardType.DLLFILE_AND_PART_NOFOUND)
				{
					unStandardReasons.Add(string.Empty, (int)current, new string[]
					{
						partNo
					});
				}
				if (current == PartUnStandardType.DIFFERENTMP)
				{
					configurationGroup = "MFGAssemblyNoConditionMP";
					unStandardReasons.Add(configurationGroup, (int)current, new string[]
					{
						partNo
					});
				}
				if (current == PartUnStandardType.DIFFERENTLIST)
				{
					configurationGroup = "MFGAssemblyNoCondition";
					unStandardReasons.Add(configurationGroup, (int)current, new string[]
					{
						partNo
					});
				}
			}
			return unStandardReasons.GetXMLString();
		}
		private void VerifyPackingQuantity()
		{
			this.VerifyQuantityResult = new Dictionary<string, KeyValuePair<double, double>>();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("设计件号数量与制造号数量不一致的件号：\r\n");
			// Totals within 1E-10 of zero are dropped first, so parts whose additions and
			// subtractions cancel are not reported as missing.
			this._sourceBoms = this._sourceBoms.Where((KeyValuePair<string, double> p) => Math.Abs(p.Value) > 1E-10).ToDictionary((KeyValuePair<string, double> p) => p.Key, (KeyValuePair<string, double> p) => p.Value);
			this._transformedBoms = this._transformedBoms.Where((KeyValuePair<string, double> p) => Math.Abs(p.Value) > 1E-10).ToDictionary((KeyValuePair<string, double> p) => p.Key, (KeyValuePair<string, double> p) => p.Value);
			foreach (KeyValuePair<string, double> current in this._sourceBoms.Where((KeyValuePair<string, double> p) => !this._transformedBoms.ContainsKey(p.Key)))
			{
				stringBuilder.Append("件号：");
				stringBuilder.Append(current.Key);
				stringBuilder.Append("在制造Bom中不存在。\r\n");
				this.VerifyQuantityResult.Add(current.Key, new KeyValuePair<double, double>(current.Value, 0));
				ErrorBom item = new ErrorBom
				{
					PartNo = current.Key,
					ErrorType = ErrorType.Part_NotExistMBom,
					ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>()
				};
				item.ErrorQuantityList.Add(current.Key, new KeyValuePair<double, double>(current.Value, 0));
				this.ConvertErrors.Add(item);
			}
			foreach (KeyValuePair<string, double> current2 in this._transformedBoms.Where((KeyValuePair<string, double> p) => !this._sourceBoms.ContainsKey(p.Key)))
			{
				stringBuilder.Append("件号：");
				stringBuilder.Append(current2.Key);
				stringBuilder.Append("在设计Bom中不存在。\r\n");
				this.VerifyQuantityResult.Add(current2.Key, new KeyValuePair<double, double>(0, current2.Value));
				ErrorBom item = new ErrorBom
				{
					PartNo = current2.Key,
					ErrorType = ErrorType.Part_NotExistDesignBom,
					ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>()
				};
				item.ErrorQuantityList.Add(current2.Key, new KeyValuePair<double, double>(0, current2.Value));
				this.ConvertErrors.Add(item);
			}
			foreach (KeyValuePair<string, double> current3 in this._transformedBoms)
			{
				if (this._sourceBoms.ContainsKey(current3.Key))
				{
					// Quantities are doubles, so equality means a difference under 1E-10.
					if (!(Math.Abs(current3.Value - this._sourceBoms[current3.Key]) < 1E-10))
					{
						stringBuilder.Append("件号：");
						stringBuilder.Append(current3.Key);
						stringBuilder.Append("设计件号数量：\t");
						stringBuilder.Append(this._sourceBoms[current3.Key]);
						stringBuilder.Append("\t");
						stringBuilder.Append("制造件号数量：\t");
						stringBuilder.Append(current3.Value);
						stringBuilder.Append("\r\n");
						this.VerifyQuantityResult.Add(current3.Key, new KeyValuePair<double, double>(this._sourceBoms[current3.Key], current3.Value));
						ErrorBom item = new ErrorBom
						{
							PartNo = current3.Key,
							ErrorType = ErrorType.Part_Quantity,
							ErrorQuantityList = new Dictionary<string, KeyValuePair<double, double>>()
						};
						item.ErrorQuantityList.Add(current3.Key, new KeyValuePair<double, double>(this._sourceBoms[current3.Key], current3.Value));
						this.ConvertErrors.Add(item);
					}
				}
			}
			// With no mismatches the log holds only the success message, and the header is
			// dropped.
			if (this.VerifyQuantityResult.Count == 0)
			{
				stringBuilder = new StringBuilder();
				stringBuilder.Append("数据无问题，设计件号数量与制造件号数量相同。");
			}
			WritingLog(stringBuilder.ToString(), LogType.PackageLog);
		}
		public bool ConvertToDouble(string obj)
		{
			return double.TryParse(obj, out _);
		}
		private void NewMethod()
        {
            var filter = new {
                temp = "XL0101A_A1(2)",
                index = 1
            };
			foreach (EdsBom current in (from p in this._dataBoms
			where p.LoopNo == filter.temp
			select p).ToList<EdsBom>()) {
			}
		}
	}
}
