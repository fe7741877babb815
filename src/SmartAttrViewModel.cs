/*
 * A plain row for one SMART attribute on the SMART screen; SMARTViewModel fills in its ID, values
 * and a GOOD or BAD status.
 */
namespace GarteZa
{
    /// <summary>
    /// SMART OBJECT
    /// </summary>
    public class SmartAttrViewModel
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public int Threshold { get; set; }

        public int Current { get; set; }

        public int Worst { get; set; }

        public int Raw { get; set; }

        public string Status { get; set; }
    }
}
