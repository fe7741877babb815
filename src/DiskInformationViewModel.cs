/*
 * Holds the figures that the disk information screen binds to, for one selected device and one of
 * its drives. UpdateDeviceInfo must run first: it stores the device, rebuilds the drive name list
 * and sets SelectedDriveIndex to 0, and that setter calls UpdateDriveInfo to load the drive's used
 * and free space, file system and usage color. UpdateDeviceInfo then copies the serial number,
 * firmware, capacity and unallocated space. When the device reports the SMART attribute keyed 241,
 * it turns that raw value into a remaining-life percentage, a gauge value and a status. Byte
 * values are stored raw and each *Gb property formats them when read, so the view refreshes a
 * figure only after its name is raised with OnPropertyChanged.
 */
using Commons;
using MVVM;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ralmevio_SSD_Models;
using Ralmevio_SSD_Models.SSD;

namespace GarteZa
{
    /// <summary>
    /// 디스크 정보 뷰모델
    /// </summary>
    public class DiskInformationViewModel : BaseViewModel
    {
        /// <summary>
        /// 드라이브 이름
        /// </summary>
        public ObservableCollection<string> Drives { get; set; }

        /// <summary>
        /// 시리얼번호
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// 펌웨어
        /// </summary>
        public string Firmware { get; set; }

        /// <summary>
        /// 용량 
        /// </summary>
        public double Capacity { get; set; }

        /// <summary>
        /// 용향 Gb
        /// </summary>
        public string CapacityGb
        {
            get
            {
                // Divides the byte count by 1024 three times and rounds to two places, so
                // 500,107,862,016 bytes shows as "465.76 GB". The text is rebuilt on every read
                // and reaches the view only when "CapacityGb" is raised.
                return $"{Math.Round(this.Capacity / 1024 / 1024 / 1024, 2)} GB";
            }
        }

        /// <summary>
        /// 미할당
        /// </summary>
        public double Unallocated { get; set; }

        /// <summary>
        /// 미할당 Gb
        /// </summary>
        public string UnallocatedGb
        {
            get
            {
                // Same conversion as CapacityGb; the view picks it up through the "UnallocatedGb"
                // notification in UpdateDeviceInfo.
                return $"{Math.Round(this.Unallocated / 1024 / 1024 / 1024, 2)} GB";
            }
        }

        /// <summary>
        /// 사용
        /// </summary>
        public double Used { get; set; }

        /// <summary>
        /// 사용 Gb
        /// </summary>
        public string UsedGb
        {
            get
            {
                // UpdateDriveInfo refreshes this value by raising "UsedGb"; FreeGb below is
                // refreshed the same way through "FreeGb".
                return $"{Math.Round(this.Used / 1024 / 1024 / 1024, 2)} GB";
            }
        }

        /// <summary>
        /// 남음
        /// </summary>
        public double Free { get; set; }

        /// <summary>
        /// 남음 Gb
        /// </summary>
        public string FreeGb
        {
            get
            {
                return $"{Math.Round(this.Free / 1024 / 1024 / 1024, 2)} GB";
            }
        }

        /// <summary>
        /// Usage
        /// </summary>
        public double Usage
        {
            get
            {
                // Returns 0 until a device is stored, and while the index falls outside that
                // device's drive list.
                if (selectedDevice != null && this.SelectedDriveIndex >= 0 && this.SelectedDriveIndex < selectedDevice.Drives.Count)
                {
                    // The used share of used plus free space, as a whole percent: 30 GB used and
                    // 70 GB free gives 30.
                    return Math.Round(selectedDevice.Drives[this.SelectedDriveIndex].UsedSpace / (selectedDevice.Drives[this.SelectedDriveIndex].FreeSpace + selectedDevice.Drives[this.SelectedDriveIndex].UsedSpace) * 100, 0);
                }

                return 0;
            }
        }

        /// <summary>
        /// 파일 시스템
        /// </summary>
        public string FileSystem { get; set; }

        /// <summary>
        /// Remaining life in percent. Only UpdateDeviceInfo sets it; it stays 0 until a device with
        /// lifespan data is shown and is never below 0.
        /// </summary>
        private double leftLife;

        /// <summary>
        /// 남은 수명
        /// </summary>
        public string LifeSpanLeft
        {
            get
            {
                return $"{Math.Round(this.leftLife, 0)} %";
            }
        }

        /// <summary>
        /// 사용된 수명
        /// </summary>
        public string LifeSpanUsed
        {
            get
            {
                // The complement of LifeSpanLeft, so the two add to 100 before rounding.
                return $"{Math.Round(100 - this.leftLife, 0)} %";
            }
        }

        /// <summary>
        /// Dash pattern for the gauge; it starts at 55 and 55, and nothing in this class reassigns
        /// it.
        /// </summary>
        private DoubleCollection graphMask = new DoubleCollection() { 55, 55 };

        /// <summary>
        /// 게이지 마스크
        /// </summary>
        public DoubleCollection GraphMask
        {
            get { return graphMask; }
            set { graphMask = value; }
        }

        /// <summary>
        /// Two-stop gradient built in the constructor. It is never drawn; UpdateDriveInfo only
        /// samples it to pick UsageFontColor.
        /// </summary>
        private LinearGradientBrush percentFontColor;

        private SolidColorBrush usageFontColor;

        /// <summary>
        /// 퍼센트 텍스트 색깔
        /// </summary>
        public SolidColorBrush UsageFontColor
        {
            get { return usageFontColor ;}
            set 
            {
                usageFontColor = value;
                OnPropertyChanged("UsageFontColor");
            }
        }

        /// <summary>
        /// The device last passed to UpdateDeviceInfo; Usage and UpdateDriveInfo read its Drives
        /// list through SelectedDriveIndex.
        /// </summary>
        private DeviceInfo selectedDevice;

        private int selectedDriveIndex;


        /// <summary>
        /// 선택된 드라이브 인덱스
        /// </summary>
        public int SelectedDriveIndex
        {
            get { return selectedDriveIndex; }
            // Each assignment reloads the drive figures at once, so selectedDevice must already be
            // set for the new index to have any effect.
            set
            {
                this.selectedDriveIndex = value;
                this.UpdateDriveInfo();
            }
        }


        private bool isShow;

        public bool IsShow
        {
            get { return isShow; }
            set 
            { 
                isShow = value;
                this.OnPropertyChanged("IsShow");
            }
        }

        /// <summary>
        /// Set to 0 when the device has no lifespan data; otherwise it lies between the bounds
        /// noted where it is computed.
        /// </summary>
        public double RunValue { get; set; }

        /// <summary>
        /// 광고
        /// </summary>
        public string bannerUrl = "http://banner.example/default/img/p1/banner.jpg";

        private BitmapImage bannerImage;

        /// <summary>
        /// 광고 주소
        /// </summary>
        public BitmapImage BannerImage
        {
            get { return bannerImage; }
            set 
            { 
                bannerImage = value;
                OnPropertyChanged("BannerImage");
            }
        }


        private DeviceStatus status;

        public DeviceStatus Status
        {
            get => status; 
            set
            {
                status = value;
                this.OnPropertyChanged("Status");
            }
        }

        private LifeSpanStatus statusLifeSpan;

        public LifeSpanStatus StatusLifeSpan
        {
            get => statusLifeSpan;
            set
            {
                statusLifeSpan = value;
                this.OnPropertyChanged("StatusLifeSpan");
            }
        }

        public DiskInformationViewModel()
        {
            // WPF applies UriSource only when it is set between BeginInit and EndInit. The banner
            // is therefore loaded from bannerUrl once, here, and later changes to that field have
            // no effect.
            this.BannerImage = new BitmapImage();
            this.BannerImage.BeginInit();
            this.BannerImage.UriSource = new Uri(this.bannerUrl, UriKind.Absolute);
            this.BannerImage.EndInit();

            // The third argument is the gradient angle, so the two stops sit at offsets 0 and 1
            // and a usage fraction maps directly onto the gradient.
            this.percentFontColor = new LinearGradientBrush(new Color() { 
                A = 255,
                R = 8, 
                G = 113, 
                B = 255 }, 
                new Color() { 
                    A = 255, 
                    R = 148, 
                    G = 255, 
                    B = 212 }, 0.0);

            this.Drives = new ObservableCollection<string>();
            // A single empty entry fills the drive list until UpdateDeviceInfo replaces the whole
            // collection.
            this.Drives.Add("");
        }

        SSdCapacityType GetSsdCapacityType(double capacity)
        {
            // Compares in binary gigabytes rounded to two places, and every bound is inclusive:
            // exactly 256 gives C_256, 256.01 gives C_512, and anything above 2046 gives C_OTHER.
            var gb = Math.Round(capacity / 1024 / 1024 / 1024, 2);

            if (gb <= 32) return SSdCapacityType.C_32;
            else if (gb <= 64) return SSdCapacityType.C_64;
            else if (gb <= 128) return SSdCapacityType.C_128;
            else if (gb <= 256) return SSdCapacityType.C_256;
            else if (gb <= 512) return SSdCapacityType.C_512;
            else if (gb <= 1024) return SSdCapacityType.C_1024;
            else if (gb <= 2046) return SSdCapacityType.C_2046;
            else return SSdCapacityType.C_OTHER;
        }

        private void UpdateDriveInfo()
        {
            // 디스크 사용량 정보
            if (this.selectedDevice != null && this.SelectedDriveIndex >= 0)
            {
                if (selectedDevice.Drives.Count > this.SelectedDriveIndex)
                {
                    this.Used = selectedDevice.Drives[this.SelectedDriveIndex].UsedSpace;
                    this.Free = selectedDevice.Drives[this.SelectedDriveIndex].FreeSpace;
                    // The used fraction picks a point along percentFontColor: a fraction of 0.3
                    // gives the color 30% of the way from the first stop to the second.
                    this.UsageFontColor = new SolidColorBrush(this.percentFontColor.GradientStops.GetRelativeColor(this.Used / (this.Free + this.Used)));
                    this.FileSystem = selectedDevice.Drives[this.SelectedDriveIndex].FileSystem;
                    this.OnPropertyChanged("FileSystem");
                }
                else
                {
                    // An index past the end of the drive list clears the figures, which then show
                    // as 0 GB.
                    this.Used = 0;
                    this.Free = 0;
                    this.FileSystem = "";
                    this.OnPropertyChanged("FileSystem");
                }
            }

            this.OnPropertyChanged("UsedGb");
            this.OnPropertyChanged("Usage");
            this.OnPropertyChanged("UsageFontColor");
            this.OnPropertyChanged("FreeGb");
            // Raising SelectedDriveIndex here lets the view follow an index that was set from
            // code.
            this.OnPropertyChanged("SelectedDriveIndex");
        }

        public void UpdateDeviceInfo(DeviceInfo selectedDevice)
        {
            // Stored before SelectedDriveIndex is set below, because that setter reads it.
            this.selectedDevice = selectedDevice;

            // drive name list setup
            this.Drives = new ObservableCollection<string>(selectedDevice.Drives.Select(x => x.DriveName));
            this.OnPropertyChanged("Drives");

            // Always starts on the first drive. If the drive list is empty, UpdateDriveInfo
            // clears the usage figures.
            this.SelectedDriveIndex = 0;

            // 시리얼번호
            this.SerialNo = selectedDevice.SerialNumber;
            this.OnPropertyChanged("SerialNo");

            // 펌웨어
            this.Firmware = selectedDevice.FirmwareRevision;
            this.OnPropertyChanged("Firmware");

            this.Capacity = selectedDevice.Capacity;
            this.OnPropertyChanged("CapacityGb");

            this.Unallocated = selectedDevice.Unallocated;
            this.OnPropertyChanged("UnallocatedGb");

            // Lifespan is computed only when the attribute keyed 241 has data; otherwise the else
            // branch marks lifespan as unsupported.
            if (selectedDevice.SMART.Attributes[241].HasData)
            {
                // LifeSpan 값
                var capacityType = GetSsdCapacityType(this.Capacity);
                var maxLifeSpan = 1d;
                // Each capacity class maps to a limit in the same unit as usedSpan after the
                // scaling below; C_64 shares the limit of C_32.
                switch (capacityType)
                {
                    case SSdCapacityType.C_32:
                    case SSdCapacityType.C_64:
                        maxLifeSpan = 40;
                        break;
                    case SSdCapacityType.C_128:
                        maxLifeSpan = 62.5;
                        break;
                    case SSdCapacityType.C_256:
                        maxLifeSpan = 125;
                        break;
                    case SSdCapacityType.C_512:
                        maxLifeSpan = 256;
                        break;
                    case SSdCapacityType.C_1024:
                        maxLifeSpan = 512;
                        break;
                    case SSdCapacityType.C_2046:
                        maxLifeSpan = 1024;
                        break;
                    case SSdCapacityType.C_OTHER:
                        maxLifeSpan = 2048;
                        break;
                    default:
                        break;
                }

                // GB로 만들어줌
                maxLifeSpan *= 1024;
                var usedSpan = selectedDevice.SMART.Attributes[241].Data;

                // NAND Page = 16384 Bytes
                // NAND Block = 256 Pages = 4Mbytes = 4194304 Bytes
                // Allocation unit size：4096
                // LPN의 SectorCount : 512Bytes
                // 4096/512 = 8
                // 8 * 4 = 32
                usedSpan /= 32;
                // Worked example: a C_256 device gets a limit of 125 × 1024 = 128,000. A raw value
                // of 3,276,800 divided by 32 gives 102,400, which is 80% of that limit, so
                // leftLife is 20.
                this.leftLife = 100 - (usedSpan / maxLifeSpan * 100);

                // A raw value past the limit would give a negative life, so the value is held at
                // 0.
                if (this.leftLife < 0) this.leftLife = 0;

                // With leftLife at 20, this gives 110 − 11 = 99.
                this.RunValue = 110 - 0.55 * this.leftLife; // 0%일때는 110, 100%일때는 55

                // 수명 상태
                if (this.leftLife <= 0.5)
                {
                    // Life at or below 0.5% counts as Dead, the same range that LifeSpanLeft
                    // rounds to "0 %". Life under 50% gives Stronglung; anything else gives
                    // Strong.
                    Status = DeviceStatus.Dead;
                }
                else if (this.leftLife < 50)
                {
                    Status = DeviceStatus.Stronglung;
                }
                else
                {
                    Status = DeviceStatus.Strong;
                }
                StatusLifeSpan = LifeSpanStatus.Support;
            }
            else
            {
                // Without the attribute, both statuses report no data and life and gauge drop to
                // 0, so LifeSpanLeft shows "0 %" and LifeSpanUsed shows "100 %".
                this.Status = DeviceStatus.NoData;
                StatusLifeSpan = LifeSpanStatus.NotSupport;
                this.leftLife = 0;
                this.RunValue = 0;
            }

            // These are raised on both branches, because leftLife is a plain field and RunValue
            // raises nothing when it is set.
            this.OnPropertyChanged("RunValue");
            this.OnPropertyChanged("LifeSpanLeft");
            this.OnPropertyChanged("LifeSpanUsed");
        }
    }
}
