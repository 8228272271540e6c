/*
 * Sink that receives updater messages tagged with a FileUpdaterLogType severity.
 */
namespace NorvoLia.Data
{
    public interface IFileUpdaterLog
    {
        void Log(FileUpdaterLogType typ, string str);
    }
}
