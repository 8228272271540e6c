using System.ComponentModel;

namespace Velrazo.Help
{
    /// <summary>
    /// Loads a help folder and keeps its pages, contents and keywords; CurrentItem changes are
    /// raised through PropertyChanged.
    /// </summary>
    public interface IPxHelpManager : INotifyPropertyChanged
    {
        string HelpPath { get; set; }
        PxHelpItemCollection Items { get; }
        IPxHelpToc Toc { get; }
        IPxHelpProvider Provider { get; set; }
        PxHelpKeywordsCollection Keywords { get; }
        IPxHelpItem CurrentItem { get; }

        bool Initialize(string helpPath, bool enableEdit);
        void Show(string reference);
    }
}
