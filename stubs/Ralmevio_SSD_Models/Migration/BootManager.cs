/*
 * Stand-in for the disk-access library's boot manager. It reads the partition tables of a disk's
 * image; SetupBoot stands in for the system's boot setup tool and succeeds when the target disk
 * now has the given partition style and a bootable entry.
 */
using System;
using System.Text;
using Ralmevio_SSD_Models.Utilities;

namespace Ralmevio_SSD_Models.Migration
{
    public static class BootManager
    {
        private static readonly Guid EfiSystemPartition = new Guid("C12A7328-F81F-11D2-BA4B-00A0C93EC93B");

        /// <summary>
        /// True when sector 1 holds a GPT header.
        /// </summary>
        public static bool IsGPT(int diskIndex)
        {
            return Encoding.ASCII.GetString(DiskImage.Read(diskIndex, 1, 8)) == "EFI PART";
        }

        /// <summary>
        /// MBR: a partition entry carries the active flag 0x80. GPT: a partition entry has the EFI
        /// System partition type.
        /// </summary>
        public static bool HasBootableDrives(bool isGPT, int diskIndex)
        {
            if (isGPT == false)
            {
                var mbr = DiskImage.Read(diskIndex, 0, 512);

                for (var i = 0; i < 4; ++i)
                {
                    if (mbr[446 + 16 * i] == 0x80)
                    {
                        return true;
                    }
                }

                return false;
            }

            var header = DiskImage.Read(diskIndex, 1, 92);
            var entrySize = BitConverter.ToInt32(header, 84);
            var entryCount = BitConverter.ToInt32(header, 80);
            var entries = DiskImage.Read(diskIndex, BitConverter.ToInt64(header, 72), entryCount * entrySize);
            var type = new byte[16];

            for (var i = 0; i < entryCount; ++i)
            {
                Array.Copy(entries, i * entrySize, type, 0, 16);

                if (new Guid(type) == EfiSystemPartition)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool SetupBoot(bool isGPT, int diskIndex)
        {
            return IsGPT(diskIndex) == isGPT && HasBootableDrives(isGPT, diskIndex);
        }
    }
}
