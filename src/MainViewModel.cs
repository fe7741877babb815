/*
 * Main window state that ties the drive list to the three screens. The constructor reads the disks
 * through DataProvider and lists their model names. Choosing an index looks up that device in
 * DataProvider.Drives and pushes it to the disk information, SMART and migration view models.
 * ChangeView shows one screen and highlights its tab. DoRefresh rereads the disks and reselects
 * the previously chosen device by its serial number.
 */
using MVVM;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ralmevio_SSD_Models;
using Commons;
using Ralmevio_SSD_Models.Utilities;

namespace GarteZa
{
    /// <summary>
    /// 메인 뷰모델
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Model names in the order DataProvider.Drives is enumerated. A position in this list is
        /// used as a key into DataProvider.Drives, so the two must line up.
        /// </summary>
        private ObservableCollection<string> _drives;

        /// <summary>
        /// 드라이브 이름
        /// </summary>
        public ObservableCollection<string> Drives
        {
            get
            {
                return _drives;
            }            
            set
            {
                _drives = value;
                base.OnPropertyChanged("Drives");
            }
        }

        /// <summary>
        /// 선택된 드라이브 이름 
        /// </summary>
        public string SelectedDriveName { get; set; }

        private int selectedIndex;

        /// <summary>
        /// 드라이브 선택
        /// </summary>
        public int SelectedIndex 
        {
            get => this.selectedIndex;
            set 
            {
                selectedIndex = value;

                // A negative index leaves the child view models untouched. This matters in the
                // constructor, where −1 is set before they exist, and after a refresh that no
                // longer finds the device.
                if (selectedIndex >= 0)
                {
                    this.SelectedDriveName = DataProvider.Drives[this.SelectedIndex].Model;

                    this.OnPropertyChanged("SelectedDriveName");

                    // All three screens receive the same device object, so after a selection they
                    // describe the same disk.
                    this.DiskInformationVM.UpdateDeviceInfo(DataProvider.Drives[this.SelectedIndex]);
                    this.SmartVM.UpdateDeviceInfo(DataProvider.Drives[this.SelectedIndex]);

                    this.MigrationVM.Disk.UpdateDeviceInfo(DataProvider.Drives[this.SelectedIndex]);
                }
            }
        }

        private DiskInformationViewModel diskInformationVM;
        
        /// <summary>
        /// 디스크 정보
        /// </summary>
        public DiskInformationViewModel DiskInformationVM
        {
            get { return diskInformationVM; }
            set 
            { 
                diskInformationVM = value;
                base.OnPropertyChanged("DiskInformationVM");
            }
        }

        private SMARTViewModel smartVM;

        /// <summary>
        /// Smart viewmodel
        /// </summary>
        public SMARTViewModel SmartVM
        {
            get { return smartVM; }
            set 
            { 
                smartVM = value;
                base.OnPropertyChanged("SmartVM");
            }
        }


        private ICommand changeViewCommand;

        /// <summary>
        /// 뷰 변경 명령
        /// </summary>
        public ICommand ChangeViewCommand
        {
            get
            {
                // The command is created on first read and reused afterwards; its parameter is
                // passed to ChangeView as the view to show.
                return changeViewCommand ?? (changeViewCommand = new RelayCommand<object>(i =>
                {
                    this.ChangeView(i);
                }));
            }
        }

        private ICommand refreshCommand;

        /// <summary>
        /// Refresh
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Created the same lazy way; the parameter is passed on to DoRefresh, which does
                // not read it.
                return refreshCommand ?? (refreshCommand = new RelayCommand<object>(i => 
                {
                    this.DoRefresh(i);
                }));
            }
        }

        private MigrationViewModel migrationVM;

        /// <summary>
        /// 마이그레이션
        /// </summary>
        public MigrationViewModel MigrationVM
        {
            get { return migrationVM; }
            set { 
                migrationVM = value;
                base.OnPropertyChanged("MigrationVM");
            }
        }


        private ViewType selectedView;

        /// <summary>
        /// 현재 선택된 뷰
        /// </summary>
        public ViewType SelectedView
        {
            get { return selectedView; }
            set { selectedView = value; }
        }

        private SolidColorBrush diskInfoColor;

        public SolidColorBrush DiskInfoColor
        {
            get { return diskInfoColor; }
            set
            {
                diskInfoColor = value;
                this.OnPropertyChanged("DiskInfoColor");

            }
        }


        private SolidColorBrush smartColor;

        public SolidColorBrush SmartColor
        {
            get { return smartColor; }
            set
            {
                smartColor = value;
                this.OnPropertyChanged("SmartColor");

            }
        }

        private SolidColorBrush migrationColor;

        public SolidColorBrush MigrationColor
        {
            get { return migrationColor; }
            set
            {
                migrationColor = value;
                this.OnPropertyChanged("MigrationColor");

            }
        }

        void DoRefresh(object r)
        {
            // The serial number, not the index, is kept, because the index belongs to the previous
            // read of the disks.
            var serialNumber = "";

            if (this.selectedIndex >= 0)
            {
                serialNumber = DataProvider.Drives[this.SelectedIndex].SerialNumber;
            }

            var foundIndex = -1;

            // The disks are reread before the list is rebuilt, so the keys found below refer to
            // the new read.
            DataProvider.ReadDiskInfo();
            this.Drives = new ObservableCollection<string>();

            foreach (var item in DataProvider.Drives)
            {
                this.Drives.Add(item.Value.Model);
                if (serialNumber == item.Value.SerialNumber)
                {
                    // If several devices share the serial, the last one enumerated wins; if none
                    // match, foundIndex stays −1.
                    foundIndex = item.Key;
                }
            }

            // Refreshes the migration disk lists before the selection below pushes the device to
            // MigrationVM.Disk.
            this.MigrationVM.Disk.Refresh();

            // A value of −1 here leaves all three screens showing the old device's figures.
            this.SelectedIndex = foundIndex;
        }

        void ChangeView(object viewType)
        {
            // Every screen is hidden and every tab is greyed first, so afterwards exactly one
            // screen is shown, or none for an unknown value.
            this.DiskInformationVM.IsShow = false;
            this.SmartVM.IsShow = false;
            this.MigrationVM.IsShow = false;

            DiskInfoColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#757575");
            SmartColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#757575");
            MigrationColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#757575");
            // Convert.ToInt16 accepts both the ViewType passed by the constructor and a number or
            // numeric string arriving as a command parameter.
            switch ((ViewType)Convert.ToInt16(viewType))
            {
                case ViewType.DiskInfo:
                    this.DiskInformationVM.IsShow = true;
                    DiskInfoColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#0871ff");
                    break;
                case ViewType.SMART:
                    // 스마트뷰로 변경
                    this.SmartVM.IsShow = true;
                    SmartColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#0871ff");
                    break;
                case ViewType.Migration:
                    // 마이그레이션뷰로 변경
                    this.MigrationVM.IsShow = true;
                    MigrationColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#0871ff");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 메인 뷰모델
        /// </summary>
        public MainViewModel()
        {
            // Reading the disks must come first, because the list and every later selection index
            // into DataProvider.Drives.
            DataProvider.ReadDiskInfo();
            this.Drives = new ObservableCollection<string>();

            foreach (var item in DataProvider.Drives)
            {
                this.Drives.Add(item.Value.Model);
            }

            // Set before the child view models are created; the negative value keeps the setter
            // from touching them.
            this.SelectedIndex = -1;

            // 진단창 뷰모델
            this.DiskInformationVM = new DiskInformationViewModel();
            this.SmartVM = new SMARTViewModel();
            this.MigrationVM = new MigrationViewModel();

            DiskInfoColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#757575");
            SmartColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#757575");
            MigrationColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#757575");

            // Opens on the disk information screen, with no device selected until the user picks a
            // drive.
            this.ChangeView(ViewType.DiskInfo);

            // Placeholder text shown in place of a model name until SelectedIndex is set to a
            // valid index.
            this.SelectedDriveName = "Select Your Drive";
            this.OnPropertyChanged("SelectedDriveName");
        }
    }
}
