/*
 * Flattens a node tree into a dictionary of file nodes keyed by each node's full path. Fill clears
 * the dictionary and then walks the tree, descending through folder nodes and adding every other
 * node it reaches. It can optionally keep only nodes with a version. Lookups through the indexer
 * and ContainsKey try the exact key first, then fall back to a linear scan comparing upper-cased
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NorvoLia
{
    public class NorvoLiaFileNodesCollection : Dictionary<string, NorvoLiaNode>
    {
        /// <summary>
        /// For example, with the key "Bin\App.exe" stored, reading "bin\app.exe" returns that node.
        /// If no key matches even ignoring case, the getter's final base[str] throws
        /// KeyNotFoundException. The setter instead adds a new entry under the caller's casing.
        /// </summary>
        public new NorvoLiaNode this[string str]
        {
            get
            {
                if (base.ContainsKey(str))
                    return base[str];

                string upper = str.ToUpper();
                foreach (string key in this.Keys)
                {
                    string itemupper = key.ToUpper();
                    if (upper == itemupper)
                        return base[key];
                }
                return base[str];
            }
            set
            {
                if (base.ContainsKey(str))
                {
                    base[str] = value;
                    return;
                }

                string upper = str.ToUpper();
                foreach (string key in this.Keys)
                {
                    string itemupper = key.ToUpper();
                    if (upper == itemupper)
                    {
                        base[key] = value;
                        return;
                    }
                }
                base[str] = value;
            }
        }


        /// <summary>
        /// With ignoreCase false this is the ordinary exact lookup; only true adds the upper-case
        /// scan.
        /// </summary>
        public bool ContainsKey(string k, bool ignoreCase)
        {
            bool rtn = base.ContainsKey(k);
            if (rtn)
                return rtn;

            if (!ignoreCase)
                return rtn;

            foreach (string key in this.Keys)
            {
                string upper = k.ToUpper();
                string itemupper = key.ToUpper();
                if (upper == itemupper)
                    return true;
            }
            return false;
        }


        public void Fill(NorvoLiaNode root)
        {
            Fill(root, false);
        }

        public void Fill(NorvoLiaNode root, bool checkVersioned)
        {
            // Clearing first makes each Fill replace the previous contents rather than merge with
            // them.
            this.Clear();
            if (root == null)
                return;
            FillRecursive(root, checkVersioned);
        }

        protected void FillRecursive(NorvoLiaNode curr, bool checkVersioned)
        {
            if (curr == null)
                return;

            // Folder nodes are never added themselves, only what lies below them. The children of
            // a non-folder node are not visited.
            if (curr is NorvoLiaFolderNode)
            {
                foreach (NorvoLiaNode node in curr.Childs)
                    FillRecursive(node, checkVersioned);
            }
            else
            if (!checkVersioned)
                this.Add(curr.FullPath, curr);
            else
                if (!string.IsNullOrEmpty(curr.Version))
                    this.Add(curr.FullPath, curr);
        }


        


        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            foreach (NorvoLiaNode node in this.Values)
                str.AppendLine(node.ToString());

            return str.ToString();
        }

        /// <summary>
        /// Paths come out in the dictionary's enumeration order, not in tree order.
        /// </summary>
        public List<string> GetList()
        {
            List<string> list = new List<string>();
            foreach (NorvoLiaNode node in this.Values)
                list.Add(node.FullPath);

            return list;
        }


    }
}
