/*
 * Runs a whole-disk clone from the source disk to the target disk chosen in Disk, reporting
 * progress, elapsed and remaining time and a status, and writing each step to an hourly log file.
 * Start launches Copy on a new thread. Copy checks and locks the target, copies the sectors in 350
 * blocks through a DiskCopier and, when the source has bootable drives, sets up boot on the
 * target. Cancel only raises the copier's Abort flag, which the copy loop sees after the block in
 * progress. Reset clears the run flags and the copier at construction and at the end of every run,
 * whether it succeeded or failed.
 */
using MVVM;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Ralmevio_SSD_Models;
using Ralmevio_SSD_Models.Migration;
using GarteZa.Migration;

namespace GarteZa
{
    /// <summary>
    /// 마이그래이션 화면
    /// </summary>
    public class MigrationViewModel : BaseViewModel
    {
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
        /// Derived from Copier: true from the moment a DiskCopier is created until Reset clears it.
        /// The setter stores nothing and only raises the notification.
        /// </summary>
        public bool IsRunning 
        {
            get => Copier != null;
            set
            {
                this.OnPropertyChanged("IsRunning");
            }
        }

        private bool _isRun;

        /// <summary>
        /// Set by Start before Copy's thread begins and cleared by Reset; while it is set, further
        /// starts are ignored, and only then is cancellation accepted.
        /// </summary>
        public bool IsRun
        {
            get => _isRun;
            set
            {
                _isRun = value;
                this.OnPropertyChanged("IsRun");
            }
        }

        private bool _isCanceling;

        public bool IsCanceling
        {
            get => _isCanceling;
            set
            {
                _isCanceling = value;
                this.OnPropertyChanged("IsCanceling");
            }
        }

        public DiskViewModel Disk { get; } = new DiskViewModel();
        public ProgressViewModel Progress { get; } = new ProgressViewModel();
        public StatusViewModel Status { get; } = new StatusViewModel();

        private ICommand _cmdStart;

        public ICommand CmdStart
        {
            get
            {
                if (_cmdStart == null)
                {
                    _cmdStart = new RelayCommand<object>(obj => OnStart());
                }
                return _cmdStart;

            }
        }

        private ICommand _cmdCancel;

        public ICommand CmdCancel
        {
            get
            {
                if (_cmdCancel == null)
                {
                    _cmdCancel = new RelayCommand<object>(obj => OnCancel());
                }
                return _cmdCancel;

            }
        }

        private ICommand _cmdRefresh;

        public ICommand CmdRefresh
        {
            get
            {
                if (_cmdRefresh == null)
                {
                    _cmdRefresh = new RelayCommand<object>(obj => OnRefresh());
                }
                return _cmdRefresh;

            }
        }

        /// <summary>
        /// Created for each run in CopyDisk and dropped in Reset. Setting it raises IsRunning,
        /// because that property is read from it.
        /// </summary>
        private DiskCopier _copier;

        public DiskCopier Copier
        {
            get { return _copier; }
            set
            {
                _copier = value;
                this.OnPropertyChanged("IsRunning");
            }

        }
        /// <summary>
        /// The copy is split into this many blocks, and Abort is checked between blocks.
        /// </summary>
        public const int NumberOfUIBlocks = 350;

        private DateTime _begin;

        public MigrationViewModel()
        {
            this.Reset();
        }

        ~MigrationViewModel()
        {
            this.OnCancel();
        }

        private void OnStart()
        {
            // A running copy ignores further start requests. IsRun is set here, before the
            // thread starts, so a second quick start is ignored too. The work runs on a
            // separate thread, so progress and status are updated from that worker thread.
            if (this.IsRun == false)
            {
                this.IsRun = true;
                Thread newThread = new Thread(Copy);
                newThread.Start();
            }
        }

        private void OnCancel()
        {
            // A second cancel request while one is pending does nothing, and so does one before
            // CopyDisk has made the copier, as there is nothing to abort yet.
            var copier = Copier;
            if (this.IsRun==true && this.IsCanceling == false && copier != null)
            {
                copier.Abort = true;
                this.IsCanceling = true;
            }

        }
        private void OnRefresh()
        {
            // Disk.Refresh keeps the target but clears Source, so the source is set again from
            // the device with its serial number, as MainViewModel does.
            var source = Disk.Source;
            Disk.Refresh();
            Disk.UpdateDeviceInfo(source == null ? null : DataProvider.Drives.Values.LastOrDefault(x => x.SerialNumber == source.SerialNumber));
        }

        private void Copy()
        {   
            Progress.Value = 0;

            bool success = false;

            // The disks are read once, so a disk picked on the screen during the run changes
            // neither the disks copied nor the one that gets boot setup.
            var source = Disk.Source;
            var target = Disk.Target;

            // Nothing is copied unless every check passes and the target is locked; a failed check
            // leads straight to the Failed status.
            if (this.PrepareCopy(source, target))
            {
                Status.Value = MigrationStatus.Processing;
                _begin = DateTime.Now;
                if (this.CopyDisk(source, target))
                {
                    // The partition style of the source decides both the bootable-drive check and
                    // how boot is set up on the target.
                    var srcIsGPT = BootManager.IsGPT(source.DiskIndex);

                    if (BootManager.HasBootableDrives(srcIsGPT, source.DiskIndex))
                    {
                        // Boot setup is tried up to five times and stops at the first success.
                        for (var i = 0; i < 5; ++i)
                        {
                            if (BootManager.SetupBoot(srcIsGPT, target.DiskIndex))
                            {
                                success = true;
                                break;
                            }
                        }
                        if (success == false)
                        {
                            this.AddLog("Boot setup failed.");
                        }
                    }
                    else
                    {
                        // A source with no bootable drives needs no boot setup, so the copy alone
                        // counts as success.
                        success = true;
                    }
                    // Progress is set to 100 once the copy returns true, whatever the last status
                    // update showed.
                    Progress.Value = 100;
                }
            }

            if (success)
            {
                Status.Value = MigrationStatus.Succeeded;
            }
            else
            {
                Status.Value = MigrationStatus.Failed;
            }

            // Runs on every path, so a new start is possible afterwards.
            this.Reset();

        }

        private bool PrepareCopy(PhysicalDisk source, PhysicalDisk target)
        {
            if (source == null)
            {
                this.AddLog("The source disk is not selected.");
                return false;
            }

            if (target == null)
            {
                this.AddLog("The target disk is not selected.");
                return false;
            }

            // A reference comparison of the two PhysicalDisk objects.
            if (source == target)
            {
                this.AddLog("The source and target disks are the same.");
                return false;
            }

            // The checks run in order and stop at the first failure, each writing one log line. A
            // target with the same sector size and at least the source's size passes these two.
            if (source.BytesPerSector != target.BytesPerSector)
            {
                this.AddLog("The target disk has different sector size than the source disk.");
                return false;
            }

            if (source.Size > target.Size)
            {
                this.AddLog("The target disk is smaller than the source disk.");
                return false;
            }

            if (target.ExclusiveLock() == false)
            {
                this.AddLog("Failed to lock the target disk.");
                return false;
            }

            // On Windows versions with major number 6 or higher, the target is also taken offline;
            // if that fails, the lock taken just above is released before returning.
            if (Environment.OSVersion.Version.Major >= 6 &&
                target.SetOnlineStatus(false, false) == false)
            {
                target.ReleaseLock();
                this.AddLog("Failed to take the target disk offline.");
                return false;
            }

            return true;
        }

        private bool CopyDisk(PhysicalDisk source, PhysicalDisk target)
        {
            Copier = new DiskCopier(source, target);
            // The copier's callbacks run during ThroughCopy: status updates feed the progress
            // figures, and log messages go to the same log file.
            Copier.OnStatusUpdate += (currentPosition, numberOfUnrecoveredSectors) =>
            {

                this.OnDiskCopierStatusUpdate(source, currentPosition, numberOfUnrecoveredSectors);

            };

            Copier.OnLogUpdate += (format, args) =>
            {
                this.AddLog(string.Format(format, args));
            };

            // Copies only as many sectors as both disks hold. With whole-number division,
            // 1,000,000 sectors gives blocks of 2,857, and the last block takes the remainder,
            // 1,000,000 − 349 × 2,857 = 2,907, so no sector is skipped.
            var total = Math.Min(source.TotalSectors, target.TotalSectors);
            var size = total / NumberOfUIBlocks;

            var status = new BlockStatus[NumberOfUIBlocks];

            for (var i = 0; i < status.Length; ++i)
            {
                var position = i * size;

                var count = size;
                if (i == status.Length - 1)
                {
                    count = total - (status.Length - 1) * size;
                }

                var ret = Copier.ThroughCopy(position, count);
                status[i] = ret;

                // A write failure on the target ends the loop at once and is logged; it stays in
                // status with the results of the blocks before it.
                if (ret == BlockStatus.CantWriteTarget)
                {
                    this.AddLog("Failed to write to the target disk");
                    break;
                }

                // Abort is set by OnCancel from another thread and is checked only after a whole
                // block has finished.
                if (Copier.Abort)
                {
                    break;
                }
            }

            // On every path out of the loop, the target is brought back online and unlocked,
            // undoing PrepareCopy, before its properties are reread.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                target.SetOnlineStatus(true, false);
            }

            target.ReleaseLock();
            target.UpdateProperties();

            // An abort or a write failure on the target turns the result into failure.
            if (Copier.Abort)
            {
                this.AddLog("Copy Aborted.");
                return false;
            }

            return status.Contains(BlockStatus.CantWriteTarget) == false;
        }

        private void OnDiskCopierStatusUpdate(PhysicalDisk disk, long currentPosition, long numberOfUnrecoveredSectors)
        {
            // Any exception while computing these figures is swallowed, so a status update never
            // stops the copy.
            try
            {
                // The percent of disk.Size that currentPosition has reached, rounded down: 40 of
                // 100 gives 40.
                Progress.Value = Math.Floor(((double)currentPosition / disk.Size) * 100.0);

                var elapsed = DateTime.Now - _begin;
                // TimeSpan.Hours leaves out whole days, so a run longer than 24 hours wraps around
                // in this text.
                Progress.Used = string.Format("{0}:{1}:{2}",
                    elapsed.Hours.ToString().PadLeft(2, '0'),
                    elapsed.Minutes.ToString().PadLeft(2, '0'),
                    elapsed.Seconds.ToString().PadLeft(2, '0'));

                // Average progress per second since _begin; at position 0 it is 0, and no
                // remaining time is shown.
                var speed = currentPosition / elapsed.TotalSeconds;

                if (speed > 0)
                {
                    // Remaining time is what is left divided by the average rate. At 40 of 100
                    // after 60 seconds the rate is about 0.67 per second, and 60 / 0.67 gives 90
                    // seconds, shown as 00:01:30.
                    elapsed = TimeSpan.FromSeconds((disk.Size - currentPosition) / speed);
                    Progress.Left = string.Format("{0}:{1}:{2}",
                    elapsed.Hours.ToString().PadLeft(2, '0'),
                    elapsed.Minutes.ToString().PadLeft(2, '0'),
                    elapsed.Seconds.ToString().PadLeft(2, '0'));
                }

            }
            catch
            {
            }
        }

        private void Reset()
        {
            this.IsCanceling = false;
            this.IsRun = false;
            // Clearing the copier makes IsRunning false.
            this.Copier = null;
        }

        /// <summary>
        /// 로그 추가
        /// </summary>
        /// <param name="log"></param>
        private void AddLog(string log)
        {
            try
            {
                var now = System.DateTime.Now;
                // Logs go to a "log" folder under the current working directory, which is created
                // on first use.
                var folder = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "log");

                if (System.IO.Directory.Exists(folder) == false)
                {
                    System.IO.Directory.CreateDirectory(folder);
                }

                // The file name carries the date and hour of the entry, so a new file starts every
                // hour.
                var fileName = string.Format("migration_{0}.log", now.ToString("yyyyMMddHH"));

                // Each line is a millisecond timestamp, a tab and the message. Any failure to
                // write is ignored, so logging never interrupts the copy.
                System.IO.File.AppendAllText(System.IO.Path.Combine(folder, fileName), 
                    string.Format("{0}\t{1}\r\n", now.ToString("yyyyMMdd HH:mm:ss.fff"), log));
            }
            catch
            {

            }
        }

    }
}
