/*
 * Stand-in for the disk-access library's sector copier, which reads and writes the devices
 * through Windows. Here it copies sectors from the source image into the target image that
 * PhysicalDisk.ExclusiveLock holds open, a chunk at a time, reporting the position in bytes after
 * each chunk. Sectors past the end of the source image are written as zeros and counted as
 * unrecovered.
 */
using System;
using System.IO;
using Ralmevio_SSD_Models.Utilities;

namespace Ralmevio_SSD_Models.Migration
{
    public delegate void StatusUpdateHandler(long currentPosition, long numberOfUnrecoveredSectors);

    public delegate void LogUpdateHandler(string format, params object[] args);

    public class DiskCopier
    {
        private const int SectorsPerChunk = 2048;

        private readonly PhysicalDisk source;
        private readonly PhysicalDisk target;
        private volatile bool abort;
        private long numberOfUnrecoveredSectors;

        public DiskCopier(PhysicalDisk source, PhysicalDisk target)
        {
            this.source = source;
            this.target = target;
        }

        /// <summary>
        /// Set from another thread; ThroughCopy stops after the chunk in progress.
        /// </summary>
        public bool Abort
        {
            get { return this.abort; }
            set { this.abort = value; }
        }

        public event StatusUpdateHandler OnStatusUpdate;

        public event LogUpdateHandler OnLogUpdate;

        public BlockStatus ThroughCopy(long firstSector, long sectorCount)
        {
            if (this.target.Lock == null)
            {
                this.OnLogUpdate?.Invoke("The target disk {0} is not locked.", this.target.DiskIndex);
                return BlockStatus.CantWriteTarget;
            }

            var bytesPerSector = this.source.BytesPerSector;
            var buffer = new byte[SectorsPerChunk * bytesPerSector];

            using (var image = new FileStream(this.source.ImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                for (var sector = firstSector; sector < firstSector + sectorCount && this.Abort == false; sector += SectorsPerChunk)
                {
                    var offset = sector * bytesPerSector;
                    var count = (int)Math.Min(SectorsPerChunk, firstSector + sectorCount - sector) * bytesPerSector;

                    image.Position = offset;
                    var read = DiskImage.ReadFully(image, buffer, count);

                    if (read < count)
                    {
                        Array.Clear(buffer, read, count - read);
                        this.numberOfUnrecoveredSectors += (count - read) / bytesPerSector;
                        this.OnLogUpdate?.Invoke("Could not read the source from byte {0}.", offset + read);
                    }

                    try
                    {
                        this.target.Lock.Position = offset;
                        this.target.Lock.Write(buffer, 0, count);
                        this.target.Lock.Flush();
                    }
                    catch (IOException e)
                    {
                        this.OnLogUpdate?.Invoke("Could not write the target at byte {0}: {1}", offset, e.Message);
                        return BlockStatus.CantWriteTarget;
                    }

                    this.OnStatusUpdate?.Invoke(offset + count, this.numberOfUnrecoveredSectors);
                }
            }

            return BlockStatus.Success;
        }
    }
}
