/*
 * Links one keyword string to the help item that declared it.
 */
namespace Velrazo.Help
{
    public class PxHelpKeywordData
    {
        public PxHelpKeywordData()
        {
        }

        public string Key { get; set; }
        public IPxHelpItem Item { get; set; }
    }
}
