/*
 * Stand-in for the disk-access library's device description, read from one <disk> element of
 * disks.xml. Its image file is created blank at the given size when it doesn't exist yet, and
 * Capacity is that file's length.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ralmevio_SSD_Models.Smart;

namespace Ralmevio_SSD_Models.SSD
{
    public class DeviceInfo
    {
        public int Index { get; }

        public string Model { get; }

        public string SerialNumber { get; }

        public string FirmwareRevision { get; }

        public long Capacity { get; }

        /// <summary>
        /// Capacity less the used and free bytes of the volumes.
        /// </summary>
        public double Unallocated { get; }

        public List<Volume> Drives { get; }

        public SMART SMART { get; } = new SMART();

        internal string ImagePath { get; }

        internal int BytesPerSector { get; }

        internal DeviceInfo(int index, string folder, XElement disk)
        {
            this.Index = index;
            this.Model = (string)disk.Attribute("model");
            this.SerialNumber = (string)disk.Attribute("serial");
            this.FirmwareRevision = (string)disk.Attribute("firmware");
            this.ImagePath = Path.Combine(folder, (string)disk.Attribute("image"));
            this.BytesPerSector = (int?)disk.Attribute("bytesPerSector") ?? 512;

            if (File.Exists(this.ImagePath) == false)
            {
                using (var image = File.Create(this.ImagePath))
                {
                    image.SetLength((long)disk.Attribute("size"));
                }
            }

            this.Capacity = new FileInfo(this.ImagePath).Length;

            this.Drives = disk.Elements("volume").Select(x => new Volume()
            {
                DriveName = (string)x.Attribute("drive"),
                FileSystem = (string)x.Attribute("fileSystem"),
                UsedSpace = (double)x.Attribute("used"),
                FreeSpace = (double)x.Attribute("free")
            }).ToList();

            this.Unallocated = this.Capacity - this.Drives.Sum(x => x.UsedSpace + x.FreeSpace);

            foreach (var element in disk.Elements("attribute"))
            {
                this.SMART.Report((int)element.Attribute("id"), (int)element.Attribute("current"), (int)element.Attribute("worst"),
                    (int)element.Attribute("threshold"), (int)element.Attribute("raw"));
            }
        }
    }
}
