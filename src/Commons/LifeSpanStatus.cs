/*
 * Whether a device reports the SMART attribute that its remaining life is computed from.
 */
namespace Commons
{
    public enum LifeSpanStatus
    {
        Support,
        NotSupport
    }
}
