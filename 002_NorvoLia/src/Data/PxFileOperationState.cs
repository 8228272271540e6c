/*
 * States of a single file operation, from waiting, through the copy outcome, to checking.
 */
using System.Windows.Threading;

namespace NorvoLia.Data
{
    public enum PxFileOperationState
    {
        Null = 0,
        WaitCopy = 1,
        StartCopy = 2,
        EndCopy = 3,
        ErrorCopy = 4,
        Checking = 5,
        Checked = 6
    }
}
