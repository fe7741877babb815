/*
 * Stand-in for the disk-access library's SMART attribute: its name, normalized values and raw
 * value. It is OK while Current stays above Threshold, or when Threshold is 0.
 */
namespace Ralmevio_SSD_Models.Smart
{
    public class SmartAttribute
    {
        public string Attribute { get; internal set; }

        public int Current { get; internal set; }

        public int Worst { get; internal set; }

        public int Threshold { get; internal set; }

        public int Data { get; internal set; }

        public bool HasData { get; internal set; }

        public bool IsOK
        {
            get { return this.Current > this.Threshold || this.Threshold == 0; }
        }
    }
}
