namespace Velrazo.Help
{
    /// <summary>
    /// A node of the table of contents, with its children.
    /// </summary>
    public interface IPxHelpTocItem
    {
        IPxHelpItem HelpItem { get; set; }
        PxHelpTocItemCollection Nodes { get; }
    }
}
