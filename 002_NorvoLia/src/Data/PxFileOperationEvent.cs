/*
 * Handler signatures for per-file notifications: check started and finished, copy state changed
 * and copy count changed, each receiving PxFileOperationEventArgs.
 */
namespace NorvoLia.Data
{
    public delegate void FileChecking(object sender, PxFileOperationEventArgs e);
    public delegate void FileChecked(object sender, PxFileOperationEventArgs e);

    public delegate void FileCopyStateChanged(object sender, PxFileOperationEventArgs e);
    public delegate void FileCopyNumberChanged(object sender, PxFileOperationEventArgs e);
}
