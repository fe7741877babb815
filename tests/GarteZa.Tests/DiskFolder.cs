/*
 * A temporary disks folder for one test: writes disks.xml there, points GARTEZA_DISKS at it and
 * rereads the disks. The variable is process-wide, so the tests don't run in parallel.
 */
using System;
using System.IO;
using Ralmevio_SSD_Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarteZa.Tests
{
    internal sealed class DiskFolder : IDisposable
    {
        private readonly string path = Directory.CreateTempSubdirectory("garteza").FullName;

        public DiskFolder()
        {
            Environment.SetEnvironmentVariable("GARTEZA_DISKS", this.path);
        }

        /// <summary>
        /// A 1 MiB disk with the given volume and attribute elements.
        /// </summary>
        public static string Disk(string image, string model, string serial, string inner)
        {
            return $"<disk image=\"{image}\" size=\"1048576\" model=\"{model}\" serial=\"{serial}\" firmware=\"1.0\">{inner}</disk>";
        }

        public void Write(params string[] disks)
        {
            File.WriteAllText(Path.Combine(this.path, "disks.xml"), "<disks>" + string.Concat(disks) + "</disks>");
            DataProvider.ReadDiskInfo();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GARTEZA_DISKS", null);
            Directory.Delete(this.path, true);
        }
    }
}
