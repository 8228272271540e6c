/*
 * Creates Windows .lnk shortcuts through the Windows Script Host COM library, one on the user's
 * desktop and one inside a named Start menu group folder. Each shortcut targets an existing file
 * and takes its icon from that same file. Both public methods return false without touching the
 * shell when the target file does not exist, and they also return false when any step throws.
 */
using System;

using System.IO;

using IWshRuntimeLibrary;

namespace NorvoLia.Data
{
    public class InstallManager
    {
        public static bool CreateDesktopShortcut(string filename, string descr)
        {
            // A missing target is rejected up front, so no shortcut is ever written for a path
            // that is not there.
            if (!File.Exists(filename))
                return false;

            bool rtn = true;
            try
            {
                // The shortcut is named after the target's file name, e.g. "C:\App\tool.exe" gives
                // "tool.lnk".
                string linkName = Path.ChangeExtension(Path.GetFileName(filename), ".lnk");
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + Path.DirectorySeparatorChar + linkName;

                WshShell shell = new WshShell();
                IWshShortcut sc = (IWshShortcut)shell.CreateShortcut(path);
                sc.Description = descr;
                // "file,0" tells the shell to use icon index 0 stored inside the target file, e.g.
                // "C:\App\tool.exe,0".
                string icon = string.Format("{0},{1}", filename, 0);
                sc.IconLocation = icon;
                sc.TargetPath = filename;
                // Nothing is written to disk until Save; the properties set above only configure
                // the COM object.
                sc.Save();
            }
            catch (Exception)
            {
                rtn = false;
            }
            return rtn;
        }

        public static bool CreateStartMenuShortcut(string groupName, string filename, string descr)
        {
            if (!File.Exists(filename))
                return false;

            bool rtn = true;
            try
            {
                string linkName = Path.ChangeExtension(Path.GetFileName(filename), ".lnk");
                // The group folder under the Start menu is created when missing. Any failure in Save
                // is reported as false.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu)
                    + Path.DirectorySeparatorChar + groupName + Path.DirectorySeparatorChar + linkName;
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                WshShell shell = new WshShell();
                // The link file name is derived as on the desktop, so both shortcuts share the
                // same name.
                IWshShortcut sc = (IWshShortcut)shell.CreateShortcut(path);
                sc.Description = descr;
                string icon = string.Format("{0},{1}", filename, 0);
                sc.IconLocation = icon;
                sc.TargetPath = filename;
                sc.Save();
            }
            catch (Exception)
            {
                rtn = false;
            }
            return rtn;
        }



        private void CreateUninstaller(string exePath, string version)
        {

        }
    }
}
