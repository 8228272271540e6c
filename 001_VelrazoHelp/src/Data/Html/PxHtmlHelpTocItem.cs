/*
 * Wraps one help item as a table-of-contents node that holds its own list of child nodes. ToString
 * shows the item's title, or null when no item is attached.
 */
namespace Velrazo.Help.Data.Html
{
    public class PxHtmlHelpTocItem : IPxHelpTocItem
    {
        public PxHtmlHelpTocItem()
        {
            Nodes = new PxHelpTocItemCollection();
        }

        public PxHtmlHelpTocItem(IPxHelpItem it)
        {
            HelpItem = it;
            Nodes = new PxHelpTocItemCollection();
        }

        #region IPxHelpTocItem Members

        public IPxHelpItem HelpItem { get; set; }
        public PxHelpTocItemCollection Nodes { get; private set; }

        #endregion

        public override string ToString()
        {
            if (HelpItem != null) return HelpItem.Title;
            return null;
        }
    }
}
