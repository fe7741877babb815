/*
 * Base of every view model: raises PropertyChanged for the property name that a subclass passes to
 * OnPropertyChanged, so the bound view rereads it.
 */
using System.ComponentModel;

namespace MVVM
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
