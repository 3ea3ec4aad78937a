/*
 * Five identity kinds numbered 0 to 4; PackagePart is the zero default.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public enum PackageIdentityType
    {
        PackagePart = 0,
        Number = 1,
        PPV = 2,
        PPC = 3,
        None = 4,
    }
}
