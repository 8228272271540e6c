/*
 * Handler signatures for a background worker's start, work, progress and completion notifications,
 * each receiving WPFBackgroundWorkerEventArgs.
 */
namespace NorvoLia.Data
{
    public delegate void WPFBackgroundWorkerStarted(object sender, WPFBackgroundWorkerEventArgs e);
    public delegate void WPFBackgroundWorkerDoWork(object sender, WPFBackgroundWorkerEventArgs e);
    public delegate void WPFBackgroundWorkerProgressChanged(object sender, WPFBackgroundWorkerEventArgs e);
    public delegate void WPFBackgroundWorkerCompleted(object sender, WPFBackgroundWorkerEventArgs e);
}
