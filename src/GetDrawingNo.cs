/*
 * Delegate signature that takes one string and returns a string.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public delegate string GetDrawingNo(string no);
}
