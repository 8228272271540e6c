using System.Collections.Generic;

namespace NorvoLia
{
    public class NorvoLiaNodesCollection : List<NorvoLiaNode>
    {
        public NorvoLiaNodesCollection(NorvoLiaNode parent)
        {
            Parent = parent;
        }
        public NorvoLiaNode Parent { get; set; }


        public NorvoLiaNode Add(string name, string ver)
        {
            // Always creates a plain file node, never a folder node.
            NorvoLiaNode node = new NorvoLiaNode();
            node.Name = name;
            node.Version = ver;
            this.Add(node);
            return node;
        }

        /// <summary>
        /// This hides List.Add rather than overriding it, so adding through a
        /// List&lt;NorvoLiaNode&gt; reference does not set Parent. A null node is ignored.
        /// </summary>
        public new void Add(NorvoLiaNode node)
        {
            if (node == null)
                return;
            
            node.Parent = this.Parent;
            base.Add(node);
        }

        
    }
}
