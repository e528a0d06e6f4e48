/*
 * Wraps a single value of type T and raises PropertyChanged with the name "Value" whenever it is
 * assigned, so bindings can observe a plain value.
 */
using System.ComponentModel;

namespace ElbeRix.Framework.DotNet
{
    public class ChangeAware<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get { return _value; }
            // The event fires on every assignment, including one that stores an equal value.
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }
        private T _value;

        /// <summary>
        /// Assigning through the property raises the event, but no handler can be attached yet, so
        /// nothing is notified.
        /// </summary>
        public ChangeAware(T value)
        {
            Value = value;
        }

        public ChangeAware()
        {

        }

        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }


    }
}
