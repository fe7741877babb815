/*
 * Stand-in for the disk-access library, which reads the machine's physical disks through Windows.
 * Here each disk is an image file described in disks.xml, in the folder that GARTEZA_DISKS names
 * (else "disks" under the working folder). ReadDiskInfo rereads that file and refills Drives,
 * keyed 0, 1, 2... in the file's order; no folder or no disks.xml leaves Drives empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Ralmevio_SSD_Models.SSD;

namespace Ralmevio_SSD_Models
{
    public static class DataProvider
    {
        public static Dictionary<int, DeviceInfo> Drives { get; private set; } = new Dictionary<int, DeviceInfo>();

        public static void ReadDiskInfo()
        {
            var folder = Environment.GetEnvironmentVariable("GARTEZA_DISKS");

            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Directory.GetCurrentDirectory(), "disks");
            }

            var file = Path.Combine(folder, "disks.xml");
            var drives = new Dictionary<int, DeviceInfo>();

            if (File.Exists(file))
            {
                foreach (var disk in XDocument.Load(file).Root.Elements("disk"))
                {
                    drives.Add(drives.Count, new DeviceInfo(drives.Count, folder, disk));
                }
            }

            Drives = drives;
        }
    }
}
