/*
 * Maps each keyword string to the list of entries declaring it.
 */
using System.Collections.Generic;

namespace Velrazo.Help
{
    public class PxHelpKeywordsCollection : Dictionary<string, PxHelpKeywordDatasCollection>
    {
        public PxHelpKeywordsCollection()
        {
        }
    }
}
