/*
 * Builds a PhysicalDisk list from DataProvider.Drives, plus a list of model names for display in
 * the same order, so a picked index maps to the disk at that position. SelectedIndex sets Target
 * from the list. UpdateDeviceInfo sets Source by matching a DeviceInfo's serial number and first
 * drive name. Refresh rebuilds both lists and tries to keep the same target, but Init clears
 * Source, so a caller must set it again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ralmevio_SSD_Models;
using Ralmevio_SSD_Models.Migration;
using Ralmevio_SSD_Models.SSD;

namespace GarteZa.Migration
{
    public class DiskViewModel : MVVM.BaseViewModel
    {
        /// <summary>
        /// Index i here and in _physicalDisks is the same disk, because Init adds to both lists
        /// together; SelectedIndex relies on this.
        /// </summary>
        private ObservableCollection<string> _drives;
        public ObservableCollection<string> Drives
        {
            get { return _drives; }
            set
            {
                _drives = value;
                OnPropertyChanged("Drives");
            }
        }

        /// <summary>
        /// Computed from Target, so the Target setter raises this name's change notification too.
        /// </summary>
        public string SelectedDriveName
        {
            get
            {
                return (Target == null) ? "Select Your Drive" : Target.Name;
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                // Any index outside the list, such as the -1 Init uses to clear the selection,
                // sets Target to null instead of throwing.
                if (_selectedIndex >= 0 && _selectedIndex < _physicalDisks.Count)
                    Target = _physicalDisks[_selectedIndex];
                else
                    Target = null;
            }
        }

        private List<PhysicalDisk> _physicalDisks;
        private PhysicalDisk _source;
        private PhysicalDisk _target;

        public DiskViewModel()
        {
            _physicalDisks = new List<PhysicalDisk>();
            Drives = new ObservableCollection<string>();
            Init();
        }

        private void Init()
        {
            // Source and the selection are cleared first, so a rebuild never leaves them pointing
            // at disks from the old list.
            Source = null;
            SelectedIndex = -1;
            _physicalDisks.Clear();
            Drives.Clear();

            foreach(var kvp in DataProvider.Drives)
            {
                var device = new PhysicalDisk(kvp.Value.Index)
                {
                    SerialNumber = kvp.Value.SerialNumber,
                    Name = kvp.Value.Model,
                    Drives = kvp.Value.Drives.Select(x => x.DriveName).ToList(),
                    OSVersion = GetOSVersion(kvp.Value),
                    Capacity = kvp.Value.Capacity
                };

                _physicalDisks.Add(device);
                Drives.Add(kvp.Value.Model);
            }
        }

        public void Refresh()
        {
            // Init clears Target, so the old value is kept here. The new list holds new
            // PhysicalDisk objects, so it is matched by serial number and drive rather than by
            // reference. With no match, Target stays null.
            PhysicalDisk _targetBak = Target;
            Init();

            if (_targetBak != null)
            {
                foreach (var device in _physicalDisks)
                {
                    if (_targetBak.SerialNumber == device.SerialNumber && _targetBak.Drive == device.Drive)
                    {
                        SelectedIndex = _physicalDisks.IndexOf(device);
                        break;
                    }
                }
            }
        }

        private string GetOSVersion(DeviceInfo device)
        {
            // Reads the running machine's OS, not the given device. A minor version of 1 gives
            // "Microsoft Windows 7"; any other gives "Microsoft Windows 10".
            return string.Format("Microsoft Windows {0}", (Environment.OSVersion.Version.Minor == 1) ? 7 : 10);
        }
        
        public void UpdateDeviceInfo(DeviceInfo selectedDevice)
        {
            if (selectedDevice != null)
            {
                foreach (var device in _physicalDisks)
                {
                    if (selectedDevice.SerialNumber == device.SerialNumber)
                    {
                        string selectedDrive = "";

                        if (selectedDevice.Drives.Count > 0)
                        {
                            selectedDrive = selectedDevice.Drives[0].DriveName;
                        }

                        // Only the device's first drive name is compared, or an empty name if it
                        // has none. A disk with the same serial but another first drive is passed
                        // over.
                        if (selectedDrive == device.Drive)
                        {
                            Source = device;
                            return;
                        }
                    }
                }
            }

            // Reached on null input or when nothing matches, so an earlier Source is not kept.
            Source = null;
        }

        public PhysicalDisk Source {
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }


        public PhysicalDisk Target {
            get { return _target; }
            set {
                _target = value;
                OnPropertyChanged("Target");
                OnPropertyChanged("SelectedDriveName");
            }
        }
    }
}
