/*
 * Observable list of table-of-contents nodes that orders itself by each help item's OrderID,
 * acting as its own comparer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Velrazo.Help
{
    public class PxHelpTocItemCollection : ObservableCollection<IPxHelpTocItem>, IComparer<IPxHelpTocItem>
    {
        public PxHelpTocItemCollection ()
        {
        }

        /// <summary>
        /// Compare items
        /// </summary>
        public int Compare(IPxHelpTocItem x, IPxHelpTocItem y)
        {
            // A null node, or a node without an item, compares equal to anything.
            if (x == null) return 0;
            if (x.HelpItem == null) return 0;
            if (y == null) return 0;
            if (y.HelpItem == null) return 0;

            // sort algorithm
            if (x.HelpItem.OrderID == y.HelpItem.OrderID) return 0;
            if (x.HelpItem.OrderID > y.HelpItem.OrderID) return 1;
            return -1;
        }

        /// <summary>
        /// Sort collection
        /// </summary>
        public void Sort()
        {
            // Sorting a copy and re-adding it replaces the contents through Clear and Add, so
            // bound views see a reset and then one add per node; List.Sort is not stable, so nodes
            // with equal OrderID may swap.
            List<IPxHelpTocItem> sorted = new List<IPxHelpTocItem>();

            sorted.AddRange(this);
            sorted.Sort(this);

            Clear();
            foreach (IPxHelpTocItem item in sorted)
            {
                Add(item);
            }
        }
    }
}
