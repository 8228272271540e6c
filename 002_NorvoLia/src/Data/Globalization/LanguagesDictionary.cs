/*
 * Typed wrapper over DictionaryBase that maps a language identifier to its TranslationsDictionary;
 * Locale fills it while loading .lang files and reads it to translate keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoLia.Data.Globalization
{
    /// <summary>
    /// Dizionario delle lingue
    /// </summary>
    class LanguagesDictionary : System.Collections.DictionaryBase
    {
        public TranslationsDictionary this[string key]
        {
            get
            {
                // The cast yields null for a missing key, because the non-generic dictionary
                // behind DictionaryBase returns null instead of throwing.
                return (TranslationsDictionary)this.Dictionary[key];
            }
            set
            {
                // Assigning replaces any existing entry, while Add throws on a duplicate key.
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

        public void Add(string key, TranslationsDictionary value)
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
    }
}
