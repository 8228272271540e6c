/*
 * Serves as a base for XAML markup extensions that can also raise property-change notifications;
 * ProvideValue forwards to the abstract GetProvideValue, where each subclass builds its value.
 */
using System;
using System.ComponentModel;
using System.Windows.Markup;

namespace NorvoLia.Data
{
    public abstract class PxMarkupExtension : MarkupExtension, INotifyPropertyChanged, IDisposable
    {
        public PxMarkupExtension() { }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnNotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetProvideValue(serviceProvider);
        }

        public abstract object GetProvideValue(IServiceProvider serviceProvider);

        public virtual void Dispose()
        {

        }

        /// <summary>
        /// The finalizer calls Dispose, so any override also runs at finalization, even if it is
        /// never called explicitly.
        /// </summary>
        ~PxMarkupExtension()
        {
            Dispose();
        }
    }
}
