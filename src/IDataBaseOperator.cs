/*
 * Interface of four parameterless insert operations with no return values.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public interface IDataBaseOperator
    {       
        void InsertPart();
        void InsertBomRoot();
        void InsertBom();
        void InsertPartToRouting();
    }
}
