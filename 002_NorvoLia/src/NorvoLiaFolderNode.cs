/*
 * Renders a folder as a "Dir:" line followed by each child rendered one level deeper, four extra
 * spaces each, building an indented tree listing.
 */
using System.Text;

namespace NorvoLia
{
    public class NorvoLiaFolderNode : NorvoLiaNode
    {

        public override string ToString(string indent)
        {
            StringBuilder str = new StringBuilder();
            str.AppendFormat("{0}Dir:{1}\n", indent, this.Name);

            foreach (NorvoLiaNode node in Childs)
            {
                string newindent = indent + "    ";
                str.AppendLine(node.ToString(newindent));
            }
            return str.ToString();
        }
    }
}
