/*
 * Event argument that carries a CultureInfo, which stays null until its CultureInfo property is
 * set by whoever raises the event.
 */
using System;
using System.Globalization;

namespace NorvoLia.Data.Globalization
{
    public class LocaleEventArgs : EventArgs
    {
        private CultureInfo cultureInfo;

        #region Constructors / Initializers

        public LocaleEventArgs()
        {
        }

        #endregion

        public CultureInfo CultureInfo
        {
            get { return this.cultureInfo; }
            set { this.cultureInfo = value; }
        }
    }
}
