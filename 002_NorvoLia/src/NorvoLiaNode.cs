/*
 * Models a path tree where each node keeps a name segment, a version, a parent link and its
 * children. The children collection is built with the owning node, so adding a child through it
 * sets that child's Parent. FullPath is recomputed on every read by walking up the parent links.
 */
using System.Text;

namespace NorvoLia
{
    /// <summary>
    /// A tree node; plain nodes stand for files, NorvoLiaFolderNode for folders. Name is one path
    /// segment, not a full path.
    /// </summary>
    public class NorvoLiaNode
    {
        public NorvoLiaNode() : this("", ""){}
        public NorvoLiaNode(string name, string ver)
        {
            Name = name;
            Version = ver;
            // Passing this lets the collection set Parent on each child added through its own Add.
            Childs = new NorvoLiaNodesCollection(this);
        }

        public string FullPath
        {
            get { return RecursiveFullPath(); }
        }

        public NorvoLiaNode Parent { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public NorvoLiaNodesCollection Childs { get; set; }



        /// <summary>
        /// Walks up to the root and prepends each ancestor's name plus the directory separator. For
        /// example, root "App", then "bin", then "a.dll" gives "App\bin\a.dll" on Windows. A root
        /// with an empty name yields "\bin\a.dll".
        /// </summary>
        protected string RecursiveFullPath()
        {
            StringBuilder str = new StringBuilder();
            str.Append(Name);

            if (Parent != null)
                str.Insert(0, Parent.RecursiveFullPath() + System.IO.Path.DirectorySeparatorChar);

            return str.ToString();
        }

        public override string ToString()
        {
            return string.Format("File:{0}, Version: {1}", FullPath, Version);
        }


        /// <summary>
        /// The node's own line comes first, then each child on a new line with four more spaces of
        /// indent.
        /// </summary>
        public  virtual string ToString(string indent)
        {
            StringBuilder str = new StringBuilder();
            str.AppendFormat("{0}File:{1}, Version:{2}", indent, Name, Version);
            foreach (NorvoLiaNode node in Childs)
            {
                str.AppendLine();
                string newindent = indent + "    ";
                str.AppendLine(node.ToString(newindent));
            }
            return str.ToString();
        }





    }
}
