namespace Velrazo.Help
{
    /// <summary>
    /// Table of contents built from the help items.
    /// </summary>
    public interface IPxHelpToc
    {
        PxHelpTocItemCollection Nodes { get; }

        IPxHelpTocItem FindItem(string id);
        void Create(PxHelpItemCollection items);
    }
}
