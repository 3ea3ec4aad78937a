/*
 * Builds a four-row design BOM in memory, converts it with BomChange into a package BOM, shares
 * FM1's contents out over two boxes and prints the tree and the error texts. Rows are linked as
 * the converter reads them: a first-level row carries the root guid, and each child carries its
 * parent's ChildRootGuid and part number. MakeBomChanges runs before ToBomEntities, which builds
 * the package tree from its result.
 */
using System;
using System.Collections.Generic;

namespace Jalnovik.EDS.ConvertToPackage.Example
{
    /// <summary>
    /// Converts a small design BOM into a package BOM, splits its FM into boxes and prints the
    /// result.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Guid rootGuid = Guid.NewGuid();
            List<BomJoinPartBase> rows = new List<BomJoinPartBase>();
            // PRODUCT hangs on rootGuid with an empty ParentNumber; the three rows below reuse its
            // ChildRootGuid.
            BomJoinPartBase product = Row(rows, rootGuid, "", "PRODUCT", "1", null, null);
            Row(rows, product.ChildRootGuid, "PRODUCT", "BOLT", "10", "FM1", null);
            Row(rows, product.ChildRootGuid, "PRODUCT", "NUT", "3", "FM1", "A1");
            // Neither SPARE nor PRODUCT carries an FM number, so, as in the tests, SPARE lands
            // under the Other node and an error text is recorded.
            Row(rows, product.ChildRootGuid, "PRODUCT", "SPARE", "2", null, null);

            BomChange change = new BomChange(rootGuid, rows, "PRODUCT");
            change.BomGuidCreateProp = "F3000";
            change.PartGuidCreateProp = "F3000";
            change.MakeBomChanges();
            List<FMPackageSplit> rules = new List<FMPackageSplit>
            {
                new FMPackageSplit { DrawingNo = "FM1", ChildPartNo = "A1,BOLT", PackBox = "BOX1,BOX2", Volumescale = "DEU" }
            };
            Print(change.ToBomEntities(true, rules), 0);
            foreach (string error in change.ErrorInfos)
            {
                Console.WriteLine(error);
            }
        }

        private static BomJoinPartBase Row(List<BomJoinPartBase> rows, Guid bomRootGuid, string parentNumber, string partNo, string qty, string fmNo, string aNo)
        {
            BomJoinPartBase row = new BomJoinPartBase
            {
                BomRootGuid = bomRootGuid,
                ChildRootGuid = Guid.NewGuid(),
                PartGuid = Guid.NewGuid(),
                BomID = Guid.NewGuid(),
                ParentNumber = parentNumber,
                F3000 = partNo,
                F3001 = partNo,
                F3007 = fmNo,
                F3006 = aNo,
                Qty = qty,
                DrawingTypeCode = (int)DrawingTypeCode.Part
            };
            rows.Add(row);
            return row;
        }

        private static void Print(BomJoinPartBase part, int level)
        {
            // Prints depth-first: two spaces per level, then part number, quantity and drawing
            // type code separated by tabs.
            Console.WriteLine(new string(' ', level * 2) + part.F3000 + "\t" + part.Qty + "\t" + part.DrawingTypeCode);
            foreach (BomJoinPartBase child in part.ChildParts)
            {
                Print(child, level + 1);
            }
        }
    }
}
