/*
 * The migration disks: the source follows the chosen device by serial number and first drive, the
 * target is picked from the list and kept over a refresh.
 */
using GarteZa.Migration;
using Ralmevio_SSD_Models;
using Xunit;

namespace GarteZa.Tests.Migration
{
    public class DiskViewModelTests
    {
        private static readonly string Alpha = DiskFolder.Disk("a.img", "Alpha", "S1", "<volume drive=\"C:\" fileSystem=\"NTFS\" used=\"1\" free=\"1\" />");
        private static readonly string Beta = DiskFolder.Disk("b.img", "Beta", "S2", "");
        private static readonly string Gamma = DiskFolder.Disk("c.img", "Gamma", "S1", "<volume drive=\"D:\" fileSystem=\"NTFS\" used=\"1\" free=\"1\" />");

        [Fact]
        public void SourceAndTargetAreSetAndTheTargetIsKeptOverARefresh()
        {
            using (var folder = new DiskFolder())
            {
                folder.Write(Alpha, Beta);
                var vm = new DiskViewModel();

                Assert.Equal(new[] { "Alpha", "Beta" }, vm.Drives);

                vm.UpdateDeviceInfo(DataProvider.Drives[0]);
                Assert.Equal("S1", vm.Source.SerialNumber);

                vm.SelectedIndex = 1;
                Assert.Equal("S2", vm.Target.SerialNumber);
                Assert.Equal("Beta", vm.SelectedDriveName);

                // The disks come back in another order: the target follows its serial number.
                folder.Write(Beta, Alpha);
                vm.Refresh();
                Assert.Equal(new[] { "Beta", "Alpha" }, vm.Drives);
                Assert.Equal("S2", vm.Target.SerialNumber);
                Assert.Equal(0, vm.Target.DiskIndex);
                Assert.Null(vm.Source);
            }
        }

        [Fact]
        public void SourceNeedsTheFirstDriveAndAnIndexOutsideTheListClearsTheTarget()
        {
            using (var folder = new DiskFolder())
            {
                folder.Write(Alpha, Beta, Gamma);
                var vm = new DiskViewModel();

                // Alpha and Gamma share a serial number; Gamma's first drive picks it.
                vm.UpdateDeviceInfo(DataProvider.Drives[2]);
                Assert.Equal(2, vm.Source.DiskIndex);

                vm.UpdateDeviceInfo(null);
                Assert.Null(vm.Source);

                vm.SelectedIndex = 0;
                vm.SelectedIndex = 3;
                Assert.Null(vm.Target);
                Assert.Equal("Select Your Drive", vm.SelectedDriveName);
            }
        }
    }
}
