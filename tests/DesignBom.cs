using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalnovik.EDS.ConvertToPackage.Tests
{
    /// <summary>
    /// Builds design BOM rows linked as MakeDataBoms reads them: a first-level row hangs on the
    /// root guid, a child on its parent's ChildRootGuid and F3000.
    /// </summary>
    public class DesignBom
    {
        public Guid RootGuid = Guid.NewGuid();
        public List<BomJoinPartBase> Rows = new List<BomJoinPartBase>();

        public BomJoinPartBase Add(BomJoinPartBase parent, string partNo, string qty, string fmNo = null, string aNo = null)
        {
            BomJoinPartBase row = new BomJoinPartBase
            {
                BomRootGuid = parent == null ? RootGuid : parent.ChildRootGuid,
                ChildRootGuid = Guid.NewGuid(),
                PartGuid = Guid.NewGuid(),
                BomID = Guid.NewGuid(),
                ParentNumber = parent == null ? string.Empty : parent.F3000,
                F3000 = partNo,
                F3001 = partNo,
                F3007 = fmNo,
                F3006 = aNo,
                Qty = qty,
                DrawingTypeCode = (int)DrawingTypeCode.Part
            };
            Rows.Add(row);
            return row;
        }

        public BomChange Change(string dtxh = "PRODUCT")
        {
            return new BomChange(RootGuid, Rows, dtxh) { BomGuidCreateProp = "F3000,Qty", PartGuidCreateProp = "F3000" };
        }

        /// <summary>
        /// Part number and quantity of each child, as "F3000 Qty".
        /// </summary>
        public static string[] Children(BomJoinPartBase part)
        {
            return part.ChildParts.Select(p => p.F3000 + " " + p.Qty).ToArray();
        }

        public static BomJoinPartBase Child(BomJoinPartBase part, string partNo)
        {
            return part.ChildParts.Single(p => p.F3000 == partNo);
        }
    }
}
