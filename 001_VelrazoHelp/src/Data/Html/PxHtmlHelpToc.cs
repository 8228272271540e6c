using System.Collections.Generic;

namespace Velrazo.Help.Data.Html
{
    public class PxHtmlHelpToc : IPxHelpToc
    {
        public PxHtmlHelpToc()
        {
            Nodes = new PxHelpTocItemCollection();
        }


        /// <summary>
        /// This is a flat index by ID over every node in the tree, so FindItem needs no recursion.
        /// </summary>
        private Dictionary<string, PxHtmlHelpTocItem> _tocItems = new Dictionary<string, PxHtmlHelpTocItem>();


        #region IPxHelpToc Members

        /// <summary>
        /// Toc nodes
        /// </summary>
        public PxHelpTocItemCollection Nodes { get; private set; }

        /// <summary>
        /// Find item
        /// </summary>
        /// <param name="id">Item id</param>
        /// <returns>Toc item</returns>
        public IPxHelpTocItem FindItem(string id)
        {
            //find item in toc
            if (string.IsNullOrEmpty(id)) return null;
            if (!_tocItems.ContainsKey(id)) return null;
            return _tocItems[id];
        }

        /// <summary>
        /// Create toc
        /// </summary>
        /// <param name="items">Ordered items</param>
        public void Create(PxHelpItemCollection items)
        {
            Nodes.Clear();
            _tocItems.Clear();

            //---- step.1 ----
            //create toc items from items
            foreach (IPxHelpItem item in items)
            {
                // Items without an ID never get a node, and for a repeated ID the first item wins.
                if (string.IsNullOrEmpty(item.ID)) continue;
                if (_tocItems.ContainsKey(item.ID)) continue;
                _tocItems.Add(item.ID, new PxHtmlHelpTocItem(item));
            }

            //---- step.2 ----
            //add child items
            foreach (IPxHelpItem item in items)
            {
                // A missing, empty or unknown ParentID makes the item a root node.
                IPxHelpTocItem tocParent = FindItem(item.ParentID);
                IPxHelpTocItem tocChild = FindItem(item.ID);
                // A repeated ID has no node of its own, so the first item's node is placed once.
                if ((tocChild != null) && (tocChild.HelpItem != item)) continue;
                // A page that names itself as its parent is a root node.
                if (tocParent == tocChild) tocParent = null;

                if (tocParent == null)
                {
                    if (tocChild != null)
                    {
                        //empty parent to root node
                        Nodes.Add(tocChild);
                        // Re-sorting after every add keeps each level ordered by OrderID as it
                        // grows.
                        Nodes.Sort();
                    }
                }
                else
                {
                    if (tocChild != null)
                    {
                        tocParent.Nodes.Add(tocChild);
                        tocParent.Nodes.Sort();
                    }
                }
            }
        }

        #endregion
    }
}
