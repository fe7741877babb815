/*
 * Turns a device's SMART attributes into rows for the SMART screen, building the list from scratch
 * each time a device is selected.
 */
using MVVM;
using System;
using System.Collections.ObjectModel;
using Ralmevio_SSD_Models;
using Ralmevio_SSD_Models.Smart;
using Ralmevio_SSD_Models.SSD;

namespace GarteZa
{
    public class SMARTViewModel : BaseViewModel
    {
        private ObservableCollection<SmartAttrViewModel> smartAttrCollection;
        private bool isShow;

        public ObservableCollection<SmartAttrViewModel> SmartAttrCollection
        {
            get { return smartAttrCollection; }
            set 
            { 
                smartAttrCollection = value;
                this.OnPropertyChanged("SmartAttrCollection");
            }
        }


        public bool IsShow
        {
            get { return isShow; }
            set 
            { 
                isShow = value;
                this.OnPropertyChanged("IsShow");
            }
        }


        public void UpdateDeviceInfo(DeviceInfo selectedDevice)
        {
            // A fresh collection is assigned first, and its setter raises the change notification
            // before any rows exist; the view then follows the additions through the collection's
            // own change events.
            this.SmartAttrCollection = new ObservableCollection<SmartAttrViewModel>();
            foreach (var item in selectedDevice.SMART.Attributes)
            {
                // Attributes without data are left out, so the list holds only the attributes the
                // device reports, each keyed by its attribute ID.
                if (item.Value.HasData)
                {
                    // Status reads GOOD when IsOK holds and BAD otherwise.
                    this.SmartAttrCollection.Add(new SmartAttrViewModel()
                    {
                        ID = item.Key,
                        Description = item.Value.Attribute,
                        Current = item.Value.Current,
                        Threshold = item.Value.Threshold,
                        Worst = item.Value.Worst,
                        Raw = item.Value.Data,
                        Status = item.Value.IsOK ? "GOOD" : "BAD"
                    });
                }
            }

        }
    }
}
