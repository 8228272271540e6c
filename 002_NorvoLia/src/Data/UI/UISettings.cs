/*
 * Keeps the application's UI settings in one lazily created shared instance: the install
 * directory, the chosen language code and the language provider built from it. Initialize must run
 * first, because it fixes the base directory that the settings file and help paths are built from.
 * It then reads the language from a key=value file and creates the provider. Every change of
 * language is written straight back to the file through Save.
 */
using System;
using System.Text;
using System.IO;
using NorvoLia.Data.Globalization;

namespace NorvoLia.Data.UI
{
    public sealed class UISettings
    {
        private static UISettings _instance;
        private string _appPath = "";
        private string _currentLanguage = "ita";
        private LanguageProvider _langProvider;

        private UISettings()
        {
        }

        public static UISettings Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new UISettings();
                }
                return _instance;
            }
        }
        public string AppPath
        {
            get
            {
                return _appPath;
            }
        }

        public string SettingsFile
        {
            get
            {
                return Path.Combine(_appPath, "NorvoLia.cfg");
            }
        }

        public string HelpPath
        {
            get
            {
                // Example: with language "ita" this yields <base>\guide\PxHelp\ita.
                return Path.Combine(_appPath, "guide", "PxHelp", CurrentLanguage);
            }
        }

        public string CurrentLanguage
        {
            get
            {
                return _currentLanguage;
            }
            // During Initialize the provider is still null, so the code is only stored and saved;
            // afterwards it is applied to the provider only if the provider finds it, though the
            // code is kept either way.
            set
            {
                _currentLanguage = value;
                if (LangProvider != null)
                {
                    LanguageDef l = LangProvider.Find(_currentLanguage);
                    if (l != null)
                        LangProvider.CurrentLanguage = l;
                }
                Save();
            }
        }

        public LanguageProvider LangProvider
        {
            get
            {
                return _langProvider;
            }
        }

        public void Initialize()
        {
            _appPath = AppDomain.CurrentDomain.BaseDirectory;
            if (File.Exists(SettingsFile))
            {
                try
                {
                    string[] settings= File.ReadAllLines(SettingsFile);
                    foreach (string s in settings)
                    {
                        // Splits on every '=', so "language=a=b" stores only "a"; lines without
                        // '=' and unknown keys are ignored.
                        string[] sec = s.Split('=');
                        if (sec.Length >= 2)
                        {
                            switch (sec[0])
                            {
                                case "language":
                                    {
                                        CurrentLanguage = sec[1];
                                        break;
                                    }
                            }
                        }
                    }
                }
                catch { }
            }
            else
            {
                // Assigning through the property also creates the settings file via Save.
                CurrentLanguage = "ita";
            }
            // Built last, after the language has been read, so the provider starts in the stored
            // language.
            _langProvider = LanguageProvider.CreateProvider(AppPath, CurrentLanguage);
        }

        /// <summary>
        /// Rewrites the whole file with just the language line; any I/O failure is swallowed and
        /// the writer is still closed.
        /// </summary>
        public void Save()
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat("language={0}\n", CurrentLanguage);

            StreamWriter wr=null;
            try
            {
                wr = new StreamWriter(SettingsFile);
                wr.Write(s.ToString());
                wr.Flush();
            }
            catch { }
            finally
            {
                if (wr!= null)
                    wr.Close();
            }
        }
    }
}
