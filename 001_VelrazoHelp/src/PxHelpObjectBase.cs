/*
 * Base class that raises PropertyChanged for setters in derived classes.
 */
using System.ComponentModel;


namespace Velrazo.Help
{
    public class PxHelpObjectBase : INotifyPropertyChanged 
    {
        public PxHelpObjectBase()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string name)
        {
            // Copying the handler first keeps an unsubscribe between the check and the call from
            // invoking a null delegate.
            PropertyChangedEventHandler handler = this.PropertyChanged ;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
