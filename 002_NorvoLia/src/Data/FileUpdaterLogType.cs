/*
 * Severity categories passed to IFileUpdaterLog.Log along with each message.
 */
namespace NorvoLia.Data
{
    public enum FileUpdaterLogType
    {
        Info,
        Warning,
        Error,
        Debug
    }
}
