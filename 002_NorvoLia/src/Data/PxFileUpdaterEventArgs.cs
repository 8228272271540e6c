/*
 * Carries data for updater events, either a text message or a progress range with a current value.
 */
using System;

namespace NorvoLia.Data
{
    public class PxFileUpdaterEventArgs : EventArgs
    {
        public PxFileUpdaterEventArgs() { }

        public PxFileUpdaterEventArgs(string msg) { Message = msg; }

        /// <summary>
        /// Fills only the progress fields, so Message stays null.
        /// </summary>
        public PxFileUpdaterEventArgs(int min, int max, int val)
        {
            MinProgressValue = min;
            MaxProgressValue = max;
            ProgressValue = val;
        }

        public string Message { get; set; }
        public int MinProgressValue { get; set; }
        public int MaxProgressValue { get; set; }
        public int ProgressValue { get; set; }
    }
}
