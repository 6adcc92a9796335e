using System;
using System.ComponentModel;

namespace Valmetix
{
    public class NotifyProperty<T>: INotifyPropertyChanged
    {
        private T internalValue;
        public NotifyProperty() { }
        public NotifyProperty(T initialValue) { internalValue = initialValue; }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Value of this type. otherwise this will end up being a pointer. We want the settings behind the pointer.
        /// </summary>
        public T val
        {
            get { return internalValue; }
            set 
            { 
                // Null is ignored, so a reference-type value can never be reset to null once set.
                if (value == null)
                    return;
                // Uses Equals, so assigning an equal value raises no notification.
                if (!value.Equals(internalValue))
                {
                    internalValue = value;
                    OnPropertyChanged("val");
                }
            }
        }
    }
}
