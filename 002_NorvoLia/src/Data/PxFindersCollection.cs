/*
 * Keeps one process-wide map from file extension to version finder, loaded from the plugin DLLs in
 * the current directory. The instance is created lazily under a lock and loads the map as it is
 * built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using NorvoLia.Finders;

namespace NorvoLia.Data
{
	public class PxFindersCollection
	{
		/// <summary>
		/// Static, so every reload through Init replaces the map for all callers.
		/// </summary>
		private static Dictionary<string, INorvoLiaVersionFinder>	_finders = new Dictionary<string,INorvoLiaVersionFinder>();

		private static object lockObj = new object();
		private static PxFindersCollection _instance = null;

		public static PxFindersCollection Instance {
            get {
                lock (lockObj) {
                	if (_instance == null) {
						_instance = new PxFindersCollection();
					}
				}
				return _instance;
            }
		}

		private PxFindersCollection()
		{
			var dir = Directory.GetCurrentDirectory();
			Init(dir);
		}

		public int Count { get { return _finders.Count; } }

		/// <summary>
		/// Returns null for an unknown extension. Lookup uses the dictionary's default comparer,
		/// which is case-sensitive.
		/// </summary>
		public INorvoLiaVersionFinder GetFinder(string str)
		{
			if (_finders.ContainsKey(str) == false) {
				return null;
			}
			return _finders[str];
		}

		public void Init(string pth)
		{
			LoadPlugins(pth);
		}

		private void LoadPlugins(string pth)
		{
			// Cleared first, so a folder with no plugins leaves the map empty.
			_finders.Clear();
			// Only the top level of the folder is searched.
			string[]	loc = Directory.GetFiles(pth, "*.dll");
			foreach (string st in loc) {
				Assembly DLL;
				Type[] types;
				// A native DLL, or one whose types cannot load, holds no finders and is skipped.
				try {
					DLL = Assembly.LoadFile(st);
					types = DLL.GetTypes();
				}
				catch (Exception) {
					continue;
				}
				foreach(Type type in types) {
					// The interface is matched by name with case ignored, and CreateInstance needs
					// a public parameterless constructor.
					if (type.GetInterface("INorvoLiaVersionFinder", true) != null) {
						INorvoLiaVersionFinder fnd = (INorvoLiaVersionFinder)(DLL.CreateInstance(type.FullName));
						string	ext = fnd.Extension;
						if (_finders.ContainsKey(ext) == false) {
							_finders.Add(ext, fnd);
						}
						else {
							// When two finders share an extension, the one found later replaces
							// the earlier one.
							_finders[ext] = fnd;
						}
					}
				}
			}
		}
	}
}
