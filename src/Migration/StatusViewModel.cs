/*
 * Holds the current MigrationStatus and raises a change notification for Value each time it is
 * set, even to the same value.
 */
using Commons;

namespace GarteZa.Migration
{
    public class StatusViewModel : MVVM.BaseViewModel
    {
        private MigrationStatus _value;

        public MigrationStatus Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public StatusViewModel()
        {
        }
    }
}
