/*
 * Contract for a component that creates directories and copies and removes files. It reports
 * success as a boolean and reports progress through start, progress, close and abort events.
 */
namespace NorvoLia.Data
{
    public interface IFileUpdater
    {
        string SourceFolder { get; }

        bool CreateDirectory(string name);

        bool CopyFile(string source, string destination);

        bool CopyFile(string source, string destination, out string msg);

        bool RemoveFile(string source);

        event OperationStarted OperationStarted;
        event UpdateProgress UpdateProgress;
        event OperationClosed OperationClosed;
        event OperationAborted OperationAborted;
    }
}
