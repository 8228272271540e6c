namespace Velrazo.Help
{
    /// <summary>
    /// One help page with the data read from its title and meta tags.
    /// </summary>
    public interface IPxHelpItem
    {
        string Filename { get; set; }
        string Code { get; set; }
        string Title { get; set; }
        string ID { get; set; }
        string ParentID { get; set; }
        int OrderID { get; set; }
        bool IsInToc { get; set; }
        string Description { get; set; }
        string Version { get; set; }
        PxHelpKeywordDatasCollection HelpKeywords { get; }
    }
}
