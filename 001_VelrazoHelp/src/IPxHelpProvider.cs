using System;

namespace Velrazo.Help
{
    /// <summary>
    /// Handed in by the caller of the library: receives the failures met while loading the pages.
    /// </summary>
    public interface IPxHelpProvider
    {
        void Log(string message, Exception ex);
    }
}
