/*
 * The SMART screen: one row per attribute that the disk reports, GOOD above its threshold and BAD
 * at or below it.
 */
using System.Linq;
using Ralmevio_SSD_Models;
using Xunit;

namespace GarteZa.Tests
{
    /// <summary>
    /// Writes one disk that reports attributes 5 and 187, shows it in a SMARTViewModel and checks
    /// that only those two of the table's attributes become rows, each with its status, raw value
    /// and worst value.
    /// </summary>
    public class SMARTViewModelTests
    {
        [Fact]
        public void ListsOnlyReportedAttributesWithTheirStatus()
        {
            using (var folder = new DiskFolder())
            {
                // Attribute 187 has its current value equal to its nonzero threshold, 10, so
                // SmartAttribute.IsOK is false for it, while attribute 5 has 100 over 10.
                folder.Write(DiskFolder.Disk("a.img", "Alpha", "S1",
                    "<attribute id=\"5\" current=\"100\" worst=\"99\" threshold=\"10\" raw=\"3\" />" +
                    "<attribute id=\"187\" current=\"10\" worst=\"10\" threshold=\"10\" raw=\"42\" />"));

                var vm = new SMARTViewModel();
                // Drives[0] exists because Write has just reread disks.xml through
                // DataProvider.ReadDiskInfo.
                vm.UpdateDeviceInfo(DataProvider.Drives[0]);

                Assert.Equal(new[] { 5, 187 }, vm.SmartAttrCollection.Select(x => x.ID));
                Assert.Equal(new[] { "GOOD", "BAD" }, vm.SmartAttrCollection.Select(x => x.Status));
                Assert.Equal(new[] { 3, 42 }, vm.SmartAttrCollection.Select(x => x.Raw));
                Assert.Equal(99, vm.SmartAttrCollection[0].Worst);
            }
        }
    }
}
