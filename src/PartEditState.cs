/*
 * Edit states 100, 200 and 300; an unset value is 0, matching no member.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public enum PartEditState
    {
        Add = 100,
        Edit = 200,
        Delete = 300,
    }
}
