/*
 * Logging entry point whose WriteLog takes a message and performs no action.
 */
namespace Jalnovik.EDS.ConvertToPackage
{
    public class Log
    {
        public void WriteLog(string message)
        {
        }
    }
}
