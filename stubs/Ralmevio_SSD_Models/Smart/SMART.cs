/*
 * Stand-in for the disk-access library's SMART data of a device. Attributes holds every entry of a
 * fixed table of common SSD attributes, each without data until disks.xml reports it; an id
 * outside the table is added as vendor specific when it is reported.
 */
using System.Collections.Generic;

namespace Ralmevio_SSD_Models.Smart
{
    public class SMART
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>()
        {
            { 1, "Raw Read Error Rate" },
            { 5, "Reallocated Sectors Count" },
            { 9, "Power-On Hours" },
            { 12, "Power Cycle Count" },
            { 170, "Available Reserved Space" },
            { 171, "Program Fail Count" },
            { 172, "Erase Fail Count" },
            { 173, "Wear Leveling Count" },
            { 174, "Unexpected Power Loss Count" },
            { 187, "Reported Uncorrectable Errors" },
            { 194, "Temperature" },
            { 199, "UltraDMA CRC Error Count" },
            { 231, "SSD Life Left" },
            { 233, "Media Wearout Indicator" },
            { 241, "Total LBAs Written" },
            { 242, "Total LBAs Read" }
        };

        public Dictionary<int, SmartAttribute> Attributes { get; } = new Dictionary<int, SmartAttribute>();

        public SMART()
        {
            foreach (var name in Names)
            {
                this.Attributes.Add(name.Key, new SmartAttribute() { Attribute = name.Value });
            }
        }

        internal void Report(int id, int current, int worst, int threshold, int data)
        {
            SmartAttribute attribute;

            if (this.Attributes.TryGetValue(id, out attribute) == false)
            {
                this.Attributes.Add(id, attribute = new SmartAttribute() { Attribute = "Vendor Specific" });
            }

            attribute.Current = current;
            attribute.Worst = worst;
            attribute.Threshold = threshold;
            attribute.Data = data;
            attribute.HasData = true;
        }
    }
}
