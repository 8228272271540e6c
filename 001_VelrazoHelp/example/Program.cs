/*
 * Command-line example that loads a help folder through the HTML help manager and prints its table
 * of contents as an indented tree, then each keyword with the titles of the pages under it, and,
 * when a second argument is given, the topic that Show selects. Program also acts as the manager's
 * provider, so load failures the manager reports appear on the console with a LOG prefix.
 */
using System;
using Velrazo.Help;

namespace HelpExample
{
    /// <summary>
    /// Loads a help folder and prints its contents, keywords and, given a reference, the topic shown.
    /// Usage: HelpExample.exe FOLDER [TOPIC]
    /// </summary>
    class Program : IPxHelpProvider
    {
        public void Log(string message, Exception ex)
        {
            // Only the trimmed message is printed; the exception is not shown.
            Console.WriteLine("LOG: " + message.Trim());
        }

        static void PrintNodes(PxHelpTocItemCollection nodes, string indent)
        {
            foreach (IPxHelpTocItem node in nodes)
            {
                Console.WriteLine(indent + node.HelpItem.Title);
                // Each level adds two spaces, so a child of a root node prints with four spaces
                // and its own child with six.
                PrintNodes(node.Nodes, indent + "  ");
            }
        }

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: HelpExample.exe FOLDER [TOPIC]");
                return 1;
            }

            IPxHelpManager manager = PxHelpManagerFactory.CreateHelpManager("HTML");
            // The provider is set before Initialize so failures met while loading can reach Log.
            manager.Provider = new Program();
            if (!manager.Initialize(args[0], false))
            {
                Console.WriteLine("Folder not found: " + args[0]);
                return 1;
            }

            Console.WriteLine("Contents:");
            PrintNodes(manager.Toc.Nodes, "  ");

            Console.WriteLine("Keywords:");
            foreach (string key in manager.Keywords.Keys)
            {
                Console.Write("  " + key + ":");
                foreach (PxHelpKeywordData data in manager.Keywords[key]) Console.Write(" " + data.Item.Title);
                Console.WriteLine();
            }

            if (args.Length > 1)
            {
                manager.Show(args[1]);
                // CurrentItem is read after Show; null means the reference matched no page.
                if (manager.CurrentItem == null) Console.WriteLine("Topic not found: " + args[1]);
                else Console.WriteLine("Topic: " + manager.CurrentItem.Title + " (" + manager.CurrentItem.Filename + ")");
            }
            return 0;
        }
    }
}
