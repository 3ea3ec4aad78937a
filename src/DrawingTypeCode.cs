/*
 * Numeric codes for drawing and part kinds, with explicit values such as PMS = 100.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public enum DrawingTypeCode
    {
        PMS = 100,
        SCS = 110,
        ODS = 120,
        PBODS = 130,
        EBOM = 140,
        Part = 150,
        FM = 700,
        A = 600,
        WS = 601,
        E = 610,
        EC = 611
    }
}
