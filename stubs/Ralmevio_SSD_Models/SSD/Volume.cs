/*
 * Stand-in for the disk-access library's volume on a device: one <volume> element of disks.xml.
 */
namespace Ralmevio_SSD_Models.SSD
{
    public class Volume
    {
        public string DriveName { get; set; }

        public string FileSystem { get; set; }

        public double UsedSpace { get; set; }

        public double FreeSpace { get; set; }
    }
}
