/*
 * Two item kinds; Default is 0, so it is default(ItemType).
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public enum ItemType
    {
        Default = 0,
        Custom = 1
    }
}
