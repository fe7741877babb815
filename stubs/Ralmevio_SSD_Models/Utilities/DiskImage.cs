/*
 * The stand-in's own helper: finds a disk's image file and sector size by disk index, as
 * DataProvider last read them, and reads bytes from an image where the real library reads sectors
 * from the device.
 */
using System.IO;

namespace Ralmevio_SSD_Models.Utilities
{
    public static class DiskImage
    {
        public static string Find(int diskIndex, out int bytesPerSector)
        {
            var device = DataProvider.Drives[diskIndex];
            bytesPerSector = device.BytesPerSector;
            return device.ImagePath;
        }

        /// <summary>
        /// Reads count bytes from the start of the given sector; bytes past the end of the image
        /// stay 0.
        /// </summary>
        public static byte[] Read(int diskIndex, long sector, int count)
        {
            int bytesPerSector;
            var buffer = new byte[count];

            using (var image = new FileStream(Find(diskIndex, out bytesPerSector), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                image.Position = sector * bytesPerSector;
                ReadFully(image, buffer, count);
            }

            return buffer;
        }

        /// <summary>
        /// Fills buffer with up to count bytes from the stream's position and returns how many it
        /// read, fewer only at the end of the stream.
        /// </summary>
        internal static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            var read = 0;
            int n;

            while (read < count && (n = stream.Read(buffer, read, count - read)) > 0)
            {
                read += n;
            }

            return read;
        }
    }
}
