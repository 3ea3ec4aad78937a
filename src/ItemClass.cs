namespace Jalnovik.EDS.ConvertToPackage
{
    /// <summary>
    /// Item class written to F2012 of a package part made from an A/WS/E/EC number.
    /// </summary>
    public enum ItemClass
    {
        PACKAGE_spare
    }
}
