/*
 * The three screens of the main window; ChangeView turns a number or numeric string into one.
 */
namespace GarteZa
{
    public enum ViewType
    {
        DiskInfo = 0,
        SMART = 1,
        Migration = 2
    }
}
