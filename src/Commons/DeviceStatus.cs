/*
 * Health of a device as the disk information screen shows it, from its remaining life.
 */
namespace Commons
{
    public enum DeviceStatus
    {
        NoData,
        Strong,
        Stronglung,
        Dead
    }
}
