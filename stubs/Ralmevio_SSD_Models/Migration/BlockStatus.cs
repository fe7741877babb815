/*
 * Stand-in for the disk-access library's result of copying one block of sectors.
 */
namespace Ralmevio_SSD_Models.Migration
{
    public enum BlockStatus
    {
        Success,
        CantWriteTarget
    }
}
