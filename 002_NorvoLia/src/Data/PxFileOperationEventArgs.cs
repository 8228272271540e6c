/*
 * Carries the details of one file operation to event handlers: file name, index, state and a file
 * count, all read-only after construction.
 */
using System;

namespace NorvoLia.Data
{
    public class PxFileOperationEventArgs : EventArgs
    {
        public PxFileOperationEventArgs():this("",0,PxFileOperationState.Null)
        {
        }

        public PxFileOperationEventArgs(string filename) : this(filename, 0, PxFileOperationState.Null)
        {
        }

        public PxFileOperationEventArgs(string filename, int index, PxFileOperationState state)
        {
            Filename = filename;
            State = state;
            FileIndex = index;
        }

        /// <summary>
        /// Only this constructor sets FilesNumber; the others leave it at zero, and this one uses
        /// an empty name, index 0 and the Null state.
        /// </summary>
        public PxFileOperationEventArgs(int num)
            : this("", 0, PxFileOperationState.Null)
        {
            FilesNumber = num;
        }
        #region Properties

        public string Filename
        {
            get;
            private set;
        }
        public int FileIndex
        {
            get;
            private set;
        }

        public int FilesNumber
        {
            get;
            private set;
        }

        public PxFileOperationState State
        {
            get;
            private set;
        }
        #endregion
    }
}
