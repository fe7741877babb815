/*
 * Stand-in for the disk-access library's physical disk, which opens the device through Windows.
 * Here the disk is its image file: the exclusive lock is that file opened for exclusive read and
 * write, and going offline is only recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralmevio_SSD_Models.Utilities;

namespace Ralmevio_SSD_Models.Migration
{
    public class PhysicalDisk
    {
        public int DiskIndex { get; }

        public string Name { get; set; }

        public string SerialNumber { get; set; }

        public List<string> Drives { get; set; } = new List<string>();

        /// <summary>
        /// The first of Drives, or "" when there is none.
        /// </summary>
        public string Drive
        {
            get { return this.Drives.FirstOrDefault() ?? ""; }
        }

        public string OSVersion { get; set; }

        public long Capacity { get; set; }

        public int BytesPerSector { get; }

        /// <summary>
        /// Bytes in the image.
        /// </summary>
        public long Size { get; private set; }

        public long TotalSectors { get; private set; }

        internal bool IsOnline { get; private set; } = true;

        internal string ImagePath { get; }

        /// <summary>
        /// The image opened by ExclusiveLock; null while the disk is not locked.
        /// </summary>
        internal FileStream Lock { get; private set; }

        public PhysicalDisk(int diskIndex)
        {
            int bytesPerSector;
            this.DiskIndex = diskIndex;
            this.ImagePath = DiskImage.Find(diskIndex, out bytesPerSector);
            this.BytesPerSector = bytesPerSector;
            this.UpdateProperties();
        }

        public bool ExclusiveLock()
        {
            try
            {
                this.Lock = new FileStream(this.ImagePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void ReleaseLock()
        {
            this.Lock?.Dispose();
            this.Lock = null;
        }

        public bool SetOnlineStatus(bool online, bool persist)
        {
            this.IsOnline = online;
            return true;
        }

        public void UpdateProperties()
        {
            this.Size = new FileInfo(this.ImagePath).Length;
            this.TotalSectors = this.Size / this.BytesPerSector;
        }
    }
}
