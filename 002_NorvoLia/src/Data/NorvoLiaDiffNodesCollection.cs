/*
 * Builds and stores flat lists of diff entries. The FillList overloads turn a node tree or a file
 * collection into entries that carry each file's version as the current one and an empty new
 * version, and Save writes a list out as a plain-text report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace NorvoLia.Data
{
    public class NorvoLiaDiffNodesCollection : List<NorvoLiaDiffNode>
    {
        /// <summary>
        /// A null node gives an empty list; otherwise the tree is first flattened through
        /// NorvoLiaFileNodesCollection.Fill.
        /// </summary>
        public static NorvoLiaDiffNodesCollection FillList(NorvoLiaNode node)
        {
            NorvoLiaDiffNodesCollection nodes = new NorvoLiaDiffNodesCollection();

            if (node != null)
            {
                NorvoLiaFileNodesCollection coll = new NorvoLiaFileNodesCollection();
                coll.Fill(node);

                nodes = FillList(coll);
            }

            return nodes;
        }

        public static NorvoLiaDiffNodesCollection FillList(NorvoLiaFileNodesCollection nodes)
        {
            NorvoLiaDiffNodesCollection diffNodes = new NorvoLiaDiffNodesCollection();

            if (nodes != null)
            {
                foreach (var v in nodes.Values)
                {
                    diffNodes.Add(new NorvoLiaDiffNode(v.FullPath, v.Version, ""));
                }
            }

            return diffNodes;
        }

        /// <summary>
        /// A null or empty list creates no file. Each entry becomes four lines: path, current
        /// version, new version and a blank line; the writer is closed even when a write throws,
        /// and the error is not passed on.
        /// </summary>
        public static void Save(string filename, NorvoLiaDiffNodesCollection nodes)
        {
            StreamWriter state = null;

            if (nodes == null) return;
            if (nodes.Count <= 0) return;

            try
            {
                state = new StreamWriter(filename);
                foreach (var node in nodes)
                {
                    state.WriteLine(node.FullPath);
                    state.WriteLine("Curr:" + node.CurrVersion);
                    state.WriteLine("New: " + node.NewVersion);
                    state.WriteLine();
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                if (state != null) state.Close();
            }
        }
    }
}
