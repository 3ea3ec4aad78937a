/*
 * Distributes the demanded quantities of BOM rows into package parts, and reads and writes
 * tab-separated test files. SetPartToPBODS moves one combined cursor, index, first over
 * allCurrentDrawingInfo and then over mainPartInfo. For each row it adds a child under pbodsPart
 * holding the share placed in this package. State passes between calls through ref parameters:
 * index advances only once a row's demand is fully placed, and countSetted holds how much of the
 * current row earlier packages already took. Rows of mainPartInfo go to
 * DealPackageSplitByDrawingNo or DealPackageSplitByPartNo, which group rows by F3001 or F3000 and
 * turn box counts into quantities through dicCQty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// 转换包的逻辑实现
    /// </summary>
    public partial class BomChange
    {
        /// <summary>
        /// 根据生成的库存件及非库存件列表生成PBODS
        /// </summary>
        /// <param name="allCurrentDrawingInfo">库存件列表</param>
        /// <param name="mainPartInfo">非库存件列表</param>
        /// <param name="pbodsPart">PBODS对象</param>
        /// <param name="dicQty">需求数量统计列表</param>
        /// <param name="dicCQty">差异件列表</param>
        /// <param name="volume">总体积</param>
        /// <param name="settedParts">非库存件列表</param>
        /// <param name="countSetted">已经体积计算值</param>
        /// <param name="index">库存件索引</param>
        /// <param name="count">剩余数量,处理后减去总体积</param>
        /// <param name="isSplitByPart"> TRUE按件 FALSE按状态</param>
        private void SetPartToPBODS(List<BomJoinPartBase> allCurrentDrawingInfo, List<BomJoinPartBase> mainPartInfo, BomJoinPartBase pbodsPart, Dictionary<BomJoinPartBase, double> dicQty,
           Dictionary<string, double> dicCQty, double volume, List<string> settedParts, bool isSplitByPart, ref double countSetted, ref int index, ref double count)
        {
            // For stock rows, volume is used directly as a quantity. For mainPartInfo rows it is a
            // box count, which the helpers multiply by a per-box figure. The loop ends when it
            // reaches zero or when the cursor runs past both lists.
            double volumeTemp = volume;
            while (volumeTemp > 0)
            {
                //循环数据
                if (index < allCurrentDrawingInfo.Count)
                {
                    // indexTemp copies index so the lambda below reads a fixed value, because a
                    // ref parameter cannot be captured by a lambda.
                    int indexTemp = index;
                    // The clone is added to the package before its quantity is known, and it keeps
                    // the copied Qty until one of the branches below sets it.
                    BomJoinPartBase clonePart = SetChildPart(pbodsPart, allCurrentDrawingInfo[index]);

                    // The match is on BomID, F3000 and the Qty text.
                    BomJoinPartBase qtyKey = dicQty.Keys.FirstOrDefault(p => p.BomID == allCurrentDrawingInfo[indexTemp].BomID && p.F3000 == allCurrentDrawingInfo[indexTemp].F3000
                        && p.Qty == allCurrentDrawingInfo[indexTemp].Qty);

                    //如果存在真正的Bom
                    if (qtyKey != null && dicQty.ContainsKey(qtyKey))
                    {
                        // Example with demand 25, volume 10 per call and countSetted 0. Call one:
                        // 25 > 10, so the clone gets 10, countSetted becomes 10 and the volume is
                        // spent. Call two: 15 > 10, so countSetted becomes 20. Call three: 5 ≤ 10,
                        // so the clone gets 5, 5 is left for the next row, countSetted resets and
                        // index moves on.
                        double realQTY=dicQty[qtyKey] - countSetted;
                        //找不到对应的非库存件的BOM 基准是该Part配置的装箱数
                        if (realQTY> volumeTemp)
                        {
                            // The row is only partly placed, so index stays on it and the next
                            // package resumes from countSetted.
                            clonePart.Qty=volumeTemp.ToString(CommonMethod.QTYFORMAT);
                            countSetted += volumeTemp;
                            volumeTemp = 0;
                        }
                        //请求数量=所需箱量-已设置量
                        else
                        {
                            // The rest of the row fits, and the leftover volume carries on to the
                            // next row in the same pass of the while loop.
                            clonePart.Qty = (realQTY).ToString(CommonMethod.QTYFORMAT);
                            volumeTemp -= realQTY;
                            countSetted = 0;
                            index++;
                        }
                    }
                    // The part number of each stock row cloned here is recorded once in
                    // settedParts.
                    if (!settedParts.Contains(clonePart.F3000))
                    {
                        settedParts.Add(clonePart.F3000);
                    }
                }
                //否则
                else
                {
                    //当前的C件的索引=总索引-包含的别作为Parent的任务件BOM
                    int cIndex = index - allCurrentDrawingInfo.Count;
                    //当非库存件索引超出范围，那么跳出循环
                    if (cIndex >= mainPartInfo.Count || cIndex < 0)
                    {
                        // With the cursor past both lists, any remaining volume goes unused, yet
                        // count is still reduced by the full volume below.
                        break;
                    }
                    //找到真正的QTY数目
                    BomJoinPartBase qtyKey = dicQty.Keys.FirstOrDefault(p => p.BomID == mainPartInfo[cIndex].BomID && p.F3000 == mainPartInfo[cIndex].F3000 && p.Qty == mainPartInfo[cIndex].Qty);

                    //如果存在真正的Bom
                    if (qtyKey != null && dicQty.ContainsKey(qtyKey))
                    {
                        // With isSplitByPart false, consecutive rows are grouped by drawing number
                        // F3001. With true, they are grouped by part number F3000. Each helper
                        // reads its per-box figure from dicCQty under that same key.
                        if (!isSplitByPart)
                        {
                            // The returned value is the box count still unused. The helper's
                            // change to cIndex is discarded, because cIndex is recomputed from
                            // index on the next pass.
                            volumeTemp = DealPackageSplitByDrawingNo(mainPartInfo, pbodsPart, dicQty, dicCQty, settedParts, ref countSetted, ref index, qtyKey, volumeTemp, ref cIndex);
                        }
                        else
                        {
                            volumeTemp = DealPackageSplitByPartNo(mainPartInfo, pbodsPart, dicQty, dicCQty, settedParts, ref countSetted, ref index, qtyKey, volumeTemp, ref cIndex);
                        }
                    }
                }
            }
            // count drops by the whole requested volume, even when the loop stopped with volume
            // left over.
            count -= volume;
        }

        /// <summary>
        /// 分箱按照件的分配BOM
        /// </summary>
        /// <param name="mainPartInfo">非库存件表</param>
        /// <param name="pbodsPart">PBODS对象</param>
        /// <param name="dicQty">需求数量统计列表</param>
        /// <param name="dicCQty">差异件列表</param>
        /// <param name="settedParts">非库存件列表</param>
        /// <param name="countSetted">已经体积计算值</param>
        /// <param name="index">库存件索引</param>
        /// <param name="qtyKey">跟Part相关的第一个任务件</param>
        /// <param name="currentQty">当前需求体积</param>
        /// <param name="cIndex">非库存件索引</param>
        /// <returns></returns>
        private double DealPackageSplitByDrawingNo(List<BomJoinPartBase> mainPartInfo, BomJoinPartBase pbodsPart, Dictionary<BomJoinPartBase, double> dicQty,
            Dictionary<string, double> dicCQty, List<string> settedParts, ref double countSetted, ref int index, BomJoinPartBase qtyKey, double currentQty, ref int cIndex)
        {
            //第一种情况 需求的首个之前没有任何设置 这 数量大于 当前已设定的
            //实际数量=当前的数量-已经设置的数量

            double realQTY = dicQty[qtyKey] - countSetted;

            //当前需求数量=当前是第几件*差异件的装箱数*非任务件的数量
            double currentQTY = currentQty * dicCQty[mainPartInfo[cIndex].F3001];

            // currentQty is a box count, and currentQTY is the quantity those boxes hold: 2 boxes
            // at 6 per box for drawing F3001 give 12. dicCQty must hold that drawing number, or
            // the indexer throws KeyNotFoundException.
            if (realQTY > currentQTY)
            {
                // Demand is larger than the boxes can hold, so this package takes currentQTY and
                // countSetted keeps what is placed. The row's Qty stays, as it is part of the
                // lookup key that rows of the same BOM line share.
                SetChildPart(pbodsPart, mainPartInfo[cIndex]).Qty = (currentQTY).ToString(CommonMethod.QTYFORMAT);
                // Returning 0 ends the caller's loop, so this package takes nothing more.
                countSetted += currentQTY;
                currentQty = 0;
            }
            else
            {
                // countTemp sums the quantity placed across the run, so the number of boxes used
                // can be worked out after the loop.
                double countTemp = 0;
                string drawingNo = mainPartInfo[cIndex].F3001;
                // Consumes consecutive rows with the same drawing number, so mainPartInfo needs
                // rows of one drawing to be next to each other.
                while (currentQTY > 0 && cIndex < mainPartInfo.Count && mainPartInfo[cIndex].F3001 == drawingNo)
                {
                    // Each pass clones the current row. tempCIndex copies the ref cIndex for the
                    // lambda, because ref parameters cannot be captured.
                    BomJoinPartBase clonePart = SetChildPart(pbodsPart, mainPartInfo[cIndex]);
                    int tempCIndex = cIndex;
                    qtyKey = dicQty.Keys.FirstOrDefault(p => p.BomID == mainPartInfo[tempCIndex].BomID && p.F3000 == mainPartInfo[tempCIndex].F3000
                        && p.Qty == mainPartInfo[tempCIndex].Qty);

                    //如果存在真正的Bom
                    if (qtyKey != null && dicQty.ContainsKey(qtyKey))
                    {
                        realQTY = dicQty[qtyKey] - countSetted;
                    }

                    //当实际QTY>锁定当前件需要的QTY
                    if (currentQTY >= realQTY)
                    {
                        // The whole remainder of this row fits. It is fully placed, so countSetted
                        // clears and both cursors advance together, keeping index equal to cIndex
                        // plus the stock list length.
                        clonePart.Qty = (realQTY).ToString(CommonMethod.QTYFORMAT);
                        countTemp += realQTY;
                        currentQTY -= realQTY;
                        countSetted = 0;
                        index++;
                        cIndex++;
                    }
                    else
                    {
                        // Only part of the row fits. The rest of the boxes' quantity goes in,
                        // countSetted keeps the amount placed for the next package, and both
                        // cursors stay on this row.
                        clonePart.Qty = (currentQTY).ToString(CommonMethod.QTYFORMAT);
                        countTemp += currentQTY;
                        countSetted = currentQTY == realQTY ? 0 : countSetted + currentQTY;
                        if (settedParts.Contains(clonePart.F3000))
                        {
                            break;
                        }
                        else
                        {
                            settedParts.Add(clonePart.F3000);
                        }
                        break;
                    }
                    if (!settedParts.Contains(clonePart.F3000))
                    {
                        settedParts.Add(clonePart.F3000);
                    }
                }
                // Boxes used are rounded up, so a part-filled box counts as used. Example: 2 boxes
                // at 6 each and rows needing 5 and 4 give 9 placed, Ceiling(9/6) = 2, and 0 is
                // returned. With only 4 placed, one box is used and 1 is returned, so
                // SetPartToPBODS carries on with the next row.
                currentQty -= Math.Ceiling(countTemp / dicCQty[drawingNo]);
            }
            return currentQty;
        }

        /// <summary>
        /// 分箱按照状态的分配BOM
        /// </summary>
        /// <param name="mainPartInfo">非库存件表</param>
        /// <param name="pbodsPart">PBODS对象</param>
        /// <param name="dicQty">需求数量统计列表</param>
        /// <param name="dicCQty">差异件列表</param>
        /// <param name="settedParts">非库存件列表</param>
        /// <param name="countSetted">已经体积计算值</param>
        /// <param name="index">库存件索引</param>
        /// <param name="qtyKey">跟Part相关的第一个任务件</param>
        /// <param name="currentQty">当前需求体积</param>
        /// <param name="cIndex">非库存件索引</param>
        /// <returns></returns>
        private double DealPackageSplitByPartNo(List<BomJoinPartBase> mainPartInfo, BomJoinPartBase pbodsPart, Dictionary<BomJoinPartBase, double> dicQty,
            Dictionary<string, double> dicCQty, List<string> settedParts, ref double countSetted, ref int index, BomJoinPartBase qtyKey, double currentQty, ref int cIndex)
        {
            //第一种情况 需求的首个之前没有任何设置 这 数量大于 当前已设定的
            //实际数量=当前的数量-已经设置的数量

            double realQTY = dicQty[qtyKey] - countSetted;

            //当前需求数量=当前是第几件*差异件的装箱数*非任务件的数量
            double currentQTY = currentQty * dicCQty[mainPartInfo[cIndex].F3000];

            // Follows the same steps as DealPackageSplitByDrawingNo, but the run and the per-box
            // lookup are keyed on F3000 instead of F3001.
            if (realQTY > currentQTY)
            {
                // Demand exceeds what the boxes hold, so this package takes the boxes' full
                // quantity and the row stays current for the next package.
                SetChildPart(pbodsPart, mainPartInfo[cIndex]).Qty = (currentQTY).ToString(CommonMethod.QTYFORMAT);
                countSetted += currentQTY;
                currentQty = 0;
            }
            else
            {
                double countTemp = 0;
                string partNo = mainPartInfo[cIndex].F3000;
                // A run is a set of consecutive rows with the same F3000, so such rows must sit
                // next to each other in mainPartInfo.
                while (currentQTY > 0 && cIndex < mainPartInfo.Count && mainPartInfo[cIndex].F3000 == partNo)
                {
                    BomJoinPartBase clonePart = SetChildPart(pbodsPart, mainPartInfo[cIndex]);
                    int tempCIndex = cIndex;
                    qtyKey = dicQty.Keys.FirstOrDefault(p => p.BomID == mainPartInfo[tempCIndex].BomID && p.F3000 == mainPartInfo[tempCIndex].F3000
                        && p.Qty == mainPartInfo[tempCIndex].Qty);

                    //如果存在真正的Bom
                    if (qtyKey != null && dicQty.ContainsKey(qtyKey))
                    {
                        realQTY = dicQty[qtyKey] - countSetted;
                    }

                    //当实际QTY>锁定当前状态件需要的QTY
                    if (currentQTY >= realQTY)
                    {
                        // The row is fully placed, so index and cIndex step together and the next
                        // row starts with countSetted at 0.
                        clonePart.Qty = (realQTY).ToString(CommonMethod.QTYFORMAT);
                        countTemp += realQTY;
                        currentQTY -= realQTY;
                        countSetted = 0;
                        index++;
                        cIndex++;
                    }
                    else
                    {
                        clonePart.Qty = (currentQTY).ToString(CommonMethod.QTYFORMAT);
                        countTemp += currentQTY;
                        countSetted = currentQTY == realQTY ? 0 : countSetted + currentQTY;
                        if (settedParts.Contains(clonePart.F3000))
                        {
                            break;
                        }
                        else
                        {
                            settedParts.Add(clonePart.F3000);
                        }
                        break;
                    }
                    if (!settedParts.Contains(clonePart.F3000))
                    {
                        settedParts.Add(clonePart.F3000);
                    }
                }
                // Boxes are rounded up as in the drawing-number variant, with the per-box figure
                // looked up by part number.
                currentQty -= Math.Ceiling(countTemp / dicCQty[partNo]);
            }
            return currentQty;
        }


        /// <summary>
        /// 设置Part的父子关系
        /// </summary>
        /// <param name="pbodsPart">PBODS</param>
        /// <param name="childPart">子Part</param>
        private BomJoinPartBase SetChildPart(BomJoinPartBase pbodsPart, BomJoinPartBase childPart)
        {
            // Builds a new part from the child with the (BomJoinPartBase, bool) constructor, and
            // sets ParentNumber to the package's F3000 and BomRootGuid to its ChildRootGuid. Every
            // call appends one entry to pbodsPart.ChildParts.
            BomJoinPartBase result = new BomJoinPartBase(childPart, true)
            {
                ParentNumber = pbodsPart.F3000,
                BomRootGuid = pbodsPart.ChildRootGuid
            };
            pbodsPart.ChildParts.Add(result);
            return result;
        }

        /// <summary>
        /// Fills one package from mainPartInfo, with dicQty and dicCQty keyed by part number F3000
        /// alone and currentQty given as a box count. When demand minus countSetted exceeds the
        /// boxes' quantity, a single clone takes that quantity. Otherwise the for loop walks
        /// consecutive rows sharing F3001, giving each clone its demand and advancing index.
        /// </summary>
        private void MakeCPart(List<BomJoinPartBase> allCurrentDrawingInfo, List<BomJoinPartBase> mainPartInfo, BomJoinPartBase pbodsPart,
            Dictionary<string, double> dicQty, Dictionary<string, double> dicCQty, double volume, double countSetted, List<string> settedParts, double currentQty, ref int index, ref double count)
        {
            // index counts across both lists; values from allCurrentDrawingInfo.Count upward
            // point into mainPartInfo.
            int cIndex = index - allCurrentDrawingInfo.Count;
            // A cIndex outside mainPartInfo means index is still in the stock list or past both
            // lists, and nothing is added then.
            if (cIndex < mainPartInfo.Count && cIndex >= 0)
            {
                // This clone is added directly rather than through SetChildPart, so ParentNumber
                // and BomRootGuid are not set from the package.
                BomJoinPartBase clonePart = new BomJoinPartBase(mainPartInfo[cIndex], true);
                pbodsPart.ChildParts.Add(clonePart);
                // Example: demand 30, countSetted 10 and 2 boxes at 8 give realQTY 20 > currentQTY
                // 16, so the clone gets 16 and countSetted becomes 26.
                double realQTY = dicQty[mainPartInfo[cIndex].F3000] - countSetted;
                double currentQTY = currentQty * dicCQty[mainPartInfo[cIndex].F3000];

                //如果实际的数量满足所需的C件数量 则跳出循环
                if (realQTY > currentQTY)
                {
                    clonePart.Qty = (currentQTY).ToString(CommonMethod.QTYFORMAT);
                    countSetted += currentQTY;
                    currentQty = 0;
                }
                //否则一直循环转换
                else
                {
                    // The first pass fills the clone made above; each later pass adds a clone of
                    // its own row with that row's quantity.
                    bool allNotSame = false;
                    // The loop runs only to the row before the last, because each pass compares a
                    // row with the one after it.
                    for (; cIndex < mainPartInfo.Count - 1; cIndex++)
                    {
                        //当下一个的图号与当前的不一致 则跳出循环
                        if (mainPartInfo[cIndex + 1].F3001 != mainPartInfo[cIndex].F3001)
                        {
                            break;
                        }
                        if (allNotSame)
                        {
                            clonePart = new BomJoinPartBase(mainPartInfo[cIndex], true);
                            pbodsPart.ChildParts.Add(clonePart);
                            realQTY = dicQty[mainPartInfo[cIndex].F3000];
                        }
                        allNotSame = true;
                        //所需库存件的数量等于实际差额
                        clonePart.Qty = (realQTY).ToString(CommonMethod.QTYFORMAT);
                        //当前需求数量减去差异件数量
                        currentQty -= realQTY;
                        //已经设置的件数清零
                        countSetted = 0;
                        //库存件索引+1
                        index++;
                    }
                }
                // Records the part number of the row where the cursor stopped.
                if (!settedParts.Contains(mainPartInfo[cIndex].F3000))
                {
                    settedParts.Add(mainPartInfo[cIndex].F3000);
                }
            }
        }

        /// <summary>
        /// 生成测试数据
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="parent"></param>
        /// <param name="level"></param>
        public void MakeTestData(StreamReader sr, BomJoinPartBase parent, int level)
        {
            // With a null reader, a fixed local file is opened, and closed at the end.
            bool openedHere = sr == null;
            if (sr == null)
            {
                sr = new StreamReader(@"E:\分箱测试数据\分箱数据.txt");
            }
            // Peek returns -1 at the end of the stream, and blank lines are skipped.
            while (sr.Peek() != -1)
            {
                string line = sr.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    // Each line needs at least five tab-separated fields: parent number, part
                    // number, an integer drawing type code, drawing number and quantity. int.Parse
                    // throws if the third field is not an integer.
                    string[] fields = line.Split('\t');
                    // With level 1, the first non-blank line describes parent itself. Every later
                    // line, or every line if level starts above 1, becomes a new child appended to
                    // parent.
                    if (level == 1)
                    {
                        parent.ParentNumber = fields[0];
                        parent.F3000 = fields[1];
                        parent.DrawingTypeCode = int.Parse(fields[2]);
                        parent.F3001 = fields[3];
                        parent.Qty = fields[4];
                    }
                    else
                    {
                        BomJoinPartBase bom = new BomJoinPartBase()
                        {
                            ParentNumber = fields[0],
                            F3000 = fields[1],
                            DrawingTypeCode = int.Parse(fields[2]),
                            F3001 = fields[3],
                            Qty = fields[4]
                        };
                        parent.ChildParts.Add(bom);
                    }
                    // level counts non-blank lines, so only the first of them can take the level 1
                    // branch.
                    level++;
                }
            }
            if (openedHere)
            {
                sr.Close();
            }
        }

        /// <summary>
        /// 生成测试数据
        /// </summary>
        /// <returns></returns>
        public List<FMPackageSplit> MakePackageTestData()
        {
            using StreamReader sr = new StreamReader(@"E:\分箱测试数据\分箱规则.txt");
            List<FMPackageSplit> result = new List<FMPackageSplit>();
            // AutoID numbers the non-blank lines from 1, and blank lines take no number.
            int i = 1;
            while (sr.Peek() != -1)
            {
                string line = sr.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    // Each line needs seven tab-separated fields, mapped in order to the
                    // properties below. A shorter line throws IndexOutOfRangeException.
                    string[] fields = line.Split('\t');
                    FMPackageSplit model = new FMPackageSplit()
                    {
                        AutoID = i++,
                        ChildDrawingNO = fields[0],
                        TotalRange = fields[1],
                        Volumescale = fields[2],
                        PackBox = fields[3],
                        MainPart = fields[4],
                        ToPackNo = fields[5],
                        ToCount = fields[6]
                    };
                    result.Add(model);
                }
            }
            return result;
        }

        /// <summary>
        /// 保存测试数据
        /// </summary>
        /// <param name="parent"></param>
        public void SaveTestData(BomJoinPartBase parent)
        {
            // The file is opened in append mode, so each call adds to what earlier calls wrote.
            using (StreamWriter sw = new StreamWriter(@"E:\分箱测试数据\测试结果.txt", true))
            {
                sw.WriteLine(parent.F3000 + "\t" + parent.Qty + "\t" + parent.ParentNumber);
                // The writer is closed before recursing so each child's call can open the same
                // file again. The tree is written depth-first, parent before children, one line
                // per part.
                sw.Close();
                foreach (var item in parent.ChildParts)
                {
                    SaveTestData(item);
                }
            }
        }
    }
}
