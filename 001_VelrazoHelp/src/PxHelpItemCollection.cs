using System.Collections.ObjectModel;

namespace Velrazo.Help
{
    /// <summary>
    /// Observable so a bound viewer sees adds and clears. Lookups are linear and return the first
    /// match.
    /// </summary>
    public class PxHelpItemCollection : ObservableCollection<IPxHelpItem>
    {
        public PxHelpItemCollection()
        {
        }

        /// <summary>
        /// Find item from ID in Items
        /// </summary>
        /// <param name="ID">ID to find in items</param>
        /// <returns>if exists returns item else null</returns>
        public IPxHelpItem FindItemFromID(string ID)
        {
            // The match is ordinal and case-sensitive, and a null ID matches an item whose ID is
            // null.
            foreach (IPxHelpItem item in this)
            {
                if (item.ID == ID) return item;
            }
            return null;
        }

        /// <summary>
        /// Find item from filename in Items
        /// </summary>
        /// <param name="file">Filename to find in items</param>
        /// <returns>if exists returns item else null</returns>
        public IPxHelpItem FindItemFromFile(string file)
        {
            foreach (IPxHelpItem item in this)
            {
                if (item.Filename == file) return item;
            }
            return null;
        }
    }
}
