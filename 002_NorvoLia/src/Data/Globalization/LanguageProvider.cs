/*
 * Builds the list of selectable languages from the cultures that Locale reports after a folder is
 * added to it, and keeps one of them as the current language. CreateProvider runs Update on a new
 * instance and stores it as the static CurrentProvider, which stays null until CreateProvider is
 * called. Update fills the array, marks the entry matching the requested default and then picks
 * the current language. Setting CurrentLanguage pushes the matching .NET culture into
 * Locale.CurrentCulture.
 */
using System;
using System.IO;

namespace NorvoLia.Data.Globalization
{
    public class LanguageProvider : ILanguageProvider
    {
        private Locale _locale = null;
        private LanguageDef[] _languages = null;
        private static LanguageProvider _currentProvider;
        private LanguageDef _currLanguage = null;

        public LanguageProvider()
        {
        }

        public static LanguageProvider CreateProvider(string path, string defLang)
        {
            LanguageProvider provider = new LanguageProvider();
            provider.Update(path, defLang);
            _currentProvider = provider;
            return CurrentProvider;
        }

        public static LanguageProvider CurrentProvider
        {
            get{return _currentProvider;}
        }

        public void Update(string appFolder, string defLang)
        {
            _locale = Locale.Instance;
            _locale.AddDirectory(appFolder);

            string langPath = _locale.LanguageFolder;

            string[] cultures = _locale.CulturesNames;
            // With no cultures found, a single default entry named "ita" is built, and its image
            // is taken from ita.png in the language folder or left empty. The method returns
            // before UpdateCurrentLanguage, so CurrentLanguage keeps its earlier value.
            if (cultures.Length == 0)
            {
                _languages = new LanguageDef[1];
                _languages[0] = new LanguageDef();
                _languages[0].Name = "ita";
                _languages[0].IsDefault = true;
                string imgPath = langPath + Path.DirectorySeparatorChar + _languages[0].Name + ".png";
                if (!File.Exists(imgPath))
                {
                    _languages[0].Image = String.Empty;
                }
                else
                {
                    _languages[0].Image = imgPath;
                }
                return;
            }

            _languages = new LanguageDef[cultures.Length];
            int index = 0;
            foreach (string name in cultures)
            {
                _languages[index] = new LanguageDef();
                _languages[index].Name = name;
                // The match ignores case, so "ENG" marks "eng" as the default; if several names
                // match, DefaultLanguage returns the first of them.
                if (String.Compare(name, defLang, true)==0)
                {
                    _languages[index].IsDefault = true;
                }

                string imgPath = _locale.ImageOfCulture(name);
                if (imgPath != null)
                {
                    _languages[index].Image = imgPath;
                }

                ++index;
            }

            this.UpdateCurrentLanguage();
        }

        /// <summary>
        /// Needs Update to have filled the array first. It prefers the default entry and otherwise
        /// takes the first entry.
        /// </summary>
        public void UpdateCurrentLanguage()
        {
            if (DefaultLanguage != null)
            {
                CurrentLanguage = DefaultLanguage;
            }
            else
            {
                CurrentLanguage = Languages[0];
            }
        }

        public LanguageDef[] Languages
        {
            get { return _languages; }
        }

        public LanguageDef DefaultLanguage
        {
            get
            {
                foreach (LanguageDef lang in _languages)
                {
                    if (lang.IsDefault)
                    {
                        return lang;
                    }
                }
                return null;
            }
        }

        public LanguageDef CurrentLanguage
        {
            get { return _currLanguage; }
            set {
                _currLanguage = value;
                if (_currLanguage != null)
                {
                    // The name is compared case-sensitively with each culture's three-letter ISO
                    // name. Several cultures share one such name, and the first one GetCultures
                    // returns is used. With no match, or a null value, Locale's culture is left as
                    // it was.
                    System.Globalization.CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures);
                    foreach (System.Globalization.CultureInfo cult in cultures)
                    {
                        if (cult.ThreeLetterISOLanguageName == _currLanguage.Name)
                        {
                            _locale.CurrentCulture = cult;
                            return;
                        }
                    }
                }
                return;
            }
        }

        public LanguageDef Find(string name)
        {
            foreach (LanguageDef lang in Languages)
            {
                if (lang.Name == name)
                {
                    return lang;
                }
            }

            return null;
        }
    }
}
