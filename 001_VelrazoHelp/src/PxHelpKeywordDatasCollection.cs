/*
 * A plain list of keyword entries, used per page and per keyword.
 */
using System.Collections.Generic;

namespace Velrazo.Help
{
    public class PxHelpKeywordDatasCollection : List<PxHelpKeywordData>
    {
        public PxHelpKeywordDatasCollection()
        {
        }
    }

}
