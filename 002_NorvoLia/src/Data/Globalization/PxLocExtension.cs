/*
 * Resolves a translation key through the Locale singleton as a markup value, and re-announces its
 * Key when the culture changes so that bindings query the translation again. Each instance
 * subscribes to Locale.CultureChanged when constructed and unsubscribes in Dispose, which the
 * finalizer also calls.
 */
using System;

namespace NorvoLia.Data.Globalization
{
    public class PxLocExtension : PxMarkupExtension
    {
        public PxLocExtension()
            : this("")
        {
        }

        protected string _key = "";

        public PxLocExtension(string key)
        {
            Key = key;
            Locale.Instance.CultureChanged += new CultureChanged(Instance_CultureChanged);
        }

        void Instance_CultureChanged(object sender, LocaleEventArgs e)
        {
            // Clearing and then restoring the key pushes two changes past the setter's equality
            // check, so property-changed is raised even though the value ends up the same.
            string k = Key;
            Key = "";
            Key = k;
        }

        public override void Dispose()
        {
            Locale.Instance.CultureChanged -= new CultureChanged(Instance_CultureChanged);
        }

        ~PxLocExtension()
        {
            Dispose();
        }

        public string Key
        {
            get { return _key; }
            set
            {
                if (_key != value)
                {
                    string frmt = value;
                    if (!string.IsNullOrEmpty(frmt))
                    {
                        // Example: "#Title#" becomes "@_Title"; every '#' is removed, so "#a#b#"
                        // gives "@_ab".
                        if (frmt.IndexOf('#') == 0 &&
                            frmt.LastIndexOf('#') == (frmt.Length - 1))
                        {
                            frmt = frmt.Replace("#", "");
                            frmt = "@_" + frmt;
                        }
                    }
                    _key = frmt;
                    OnNotifyPropertyChanged("Key");
                }
            }
        }

        public override string ToString()
        {
            return "Loc:" + Key;
        }

        public override object GetProvideValue(IServiceProvider serviceProvider)
        {
            return Locale.Instance[this.Key];
        }
    }
}
