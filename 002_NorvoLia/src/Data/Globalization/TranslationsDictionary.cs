/*
 * Per-language table that maps a key to its translated text. It also holds two values Locale sets
 * from the language header of a .lang file: whether this language is the default and the full path
 * of its flag image.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoLia.Data.Globalization
{
    /// <summary>
    /// Traduzioni per singola lingua
    /// </summary>
    class TranslationsDictionary : System.Collections.DictionaryBase
    {
        public string this[string key]
        {
            get
            {
                // Returns null for an unknown key instead of throwing; Locale's indexer then falls
                // back to the key itself.
                return (string)this.Dictionary[key];
            }
            set
            {
                // The setter overwrites, so when several .lang files translate the same key, the
                // file loaded last wins.
                this.Dictionary[key] = value;
            }
        }

        public System.Collections.ICollection Keys
        {
            get { return this.Dictionary.Keys; }
        }

        public System.Collections.ICollection Values
        {
            get { return this.Dictionary.Values; }
        }

        public void Add(string key, string value)
        {
            this.Dictionary.Add(key, value);
        }

        public bool Contains(string key)
        {
            return this.Dictionary.Contains(key);
        }

        public void Remove(string key)
        {
            this.Dictionary.Remove(key);
        }

        #region IsDefault
        private bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                _isDefault = value;
            }
        }
        #endregion IsDefault

        #region Image
        /// <summary>
        /// A full path built from the .lang file's folder and the Image attribute; Locale sets it
        /// only when that file exists.
        /// </summary>
        private string _image;
        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }
        #endregion Image
    }
}
