/*
 * Runs one piece of work on a task and raises its events back on the thread that created the
 * worker. Start launches MainLoop, which raises RunWorkerStarted, then DoWork on the task thread,
 * then RunWorkerCompleted even if DoWork throws; the same event-args object goes to all three, so
 * DoWork can leave a result for the completion handler.
 */
using System;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace NorvoLia.Data
{
    public class PxWPFBackgroundWorker
    {
        #region Private vars
        private Task _mainTask;
        Dispatcher _dispatcher;
        #endregion

        private bool _running;
        protected bool _cancellationPending;
        
        public PxWPFBackgroundWorker()
        {
            // Captures the creating thread's dispatcher, so the worker must be constructed on the
            // UI thread for the marshalled events to land there.
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public bool Running
        {
            get { return _running; }
        }

        public bool CancellationPending
        {
            get { return _cancellationPending; }
        }

        /// <summary>
        /// A call while a task exists is ignored; since _mainTask is cleared only after the
        /// completion handlers return, calling Start from RunWorkerCompleted does nothing.
        /// </summary>
        public void Start()
        {
            if (_mainTask != null)
                return;

            _cancellationPending = false;
            _mainTask = new Task(MainLoop);
            _mainTask.Start();
        }

        public void Stop()
        {
            if (_mainTask == null)
                return;
            // Only sets the flag; the work stops only if the DoWork handler polls
            // CancellationPending.
            _cancellationPending = true;
        }
        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the working thread waits until the progress
        /// handlers finish on the UI thread.
        /// </summary>
        public virtual void ReportProgress(int percentage, object state)
        {
            WPFBackgroundWorkerEventArgs e = new WPFBackgroundWorkerEventArgs();
            e.Percentage = percentage;
            e.Tag = state;
            RaiseProgressChanged(e);
        }

        protected void MainLoop()
        {
            _running = true;

            WPFBackgroundWorkerEventArgs e = new WPFBackgroundWorkerEventArgs();
            RaiseRunWorkerStarted(e);

            try
            {
                RaiseDoWork(e);
            }
            finally
            {
                RaiseRunWorkerCompleted(e);

                _cancellationPending = false;
                _mainTask = null;
                _running = false;
            }
        }
        #region Events
        public event WPFBackgroundWorkerStarted RunWorkerStarted;
        protected void RaiseRunWorkerStarted(WPFBackgroundWorkerEventArgs e)
        {
            if (RunWorkerStarted != null)
            {
                // chiama l'evento con il message pump thread
                _dispatcher.Invoke(new Action(() => { RunWorkerStarted(this, e); }), null);
            }
        }

        public event WPFBackgroundWorkerDoWork DoWork;
        /// <summary>
        /// Called directly on the task thread, unlike the other events.
        /// </summary>
        protected void RaiseDoWork(WPFBackgroundWorkerEventArgs e)
        {
            if (DoWork != null)
                DoWork(this, e);
        }

        public event WPFBackgroundWorkerProgressChanged ProgressChanged;
        protected void RaiseProgressChanged(WPFBackgroundWorkerEventArgs e)
        {
            if (ProgressChanged != null)
            {
                // chiama l'evento con il message pump thread
                _dispatcher.Invoke(new Action(() => { ProgressChanged(this, e); }), null);
            }
        }

        public event WPFBackgroundWorkerCompleted RunWorkerCompleted;
        protected virtual void RaiseRunWorkerCompleted(WPFBackgroundWorkerEventArgs e)
        {
            if (RunWorkerCompleted != null)
            {
                // chiama l'evento con il message pump thread
                _dispatcher.Invoke(new Action(() => { RunWorkerCompleted(this, e); }), null);
            }
        }
        #endregion
    }

    public class WPFBackgroundWorkerEventArgs : EventArgs
    {
        public WPFBackgroundWorkerEventArgs():base()
        {
        }

        public int Result { get; set; }
        public int Percentage { get; set; }
        public object Tag { get; set; }
        public bool UpdateData { get; set; }
    }
}
