/*
 * State of a clone: None before any run, Processing while it copies, then Succeeded or Failed.
 */
namespace GarteZa.Migration
{
    public enum MigrationStatus
    {
        None,
        Processing,
        Succeeded,
        Failed
    }
}
