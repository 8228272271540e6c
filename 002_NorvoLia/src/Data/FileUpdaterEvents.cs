/*
 * Handler signatures for an updater's operation lifecycle: start, progress, normal close and
 * abort, each receiving PxFileUpdaterEventArgs.
 */
namespace NorvoLia.Data
{
    public delegate void OperationStarted(object sender, PxFileUpdaterEventArgs e);
    public delegate void UpdateProgress(object sender, PxFileUpdaterEventArgs e);
    public delegate void OperationClosed(object sender, PxFileUpdaterEventArgs e);
    public delegate void OperationAborted(object sender, PxFileUpdaterEventArgs e);
}
