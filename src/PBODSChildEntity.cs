/*
 * Groups parts under a PBODS number with one FM part; Parts starts empty.
 */
using System.Collections.Generic;

namespace Jalnovik.EDS.ConvertToPackage
{
    public class PBODSChildEntity
    {
        public string PBODSNo { get; set; }
        public BomJoinPartBase FMPart { get; set; }
        public List<BomJoinPartBase> Parts = new List<BomJoinPartBase>();
    }
}
