using Velrazo.Help.Data.Html;

namespace Velrazo.Help
{
    /// <summary>
    /// Helps
    /// </summary>
    public static class PxHelpManagerFactory
    {
        /// <summary>
        /// Create the Help manager
        /// </summary>
        /// <param name="name">Provider name</param>
        /// <returns>Help</returns>
        public static IPxHelpManager CreateHelpManager(string name)
        {
            // Only an exact, case-sensitive match is accepted, so any other name, including
            // "html", yields null.
            if (name == "HTML") return new PxHtmlHelpManager();

            return null;
        }
    }
}
