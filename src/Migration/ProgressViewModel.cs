/*
 * Turns a 0 to 100 progress Value into a bar width out of 400 and into a colour blended from a
 * begin colour to an end colour. It also holds used and remaining space as text ready for display.
 * Setting Value raises notifications for the width and colour as well, since both are computed
 * from it.
 */
using Commons;
using System.Windows.Media;
using Ralmevio_SSD_Models;
using Ralmevio_SSD_Models.SSD;

namespace GarteZa.Migration
{
    public class ProgressViewModel : MVVM.BaseViewModel
    {
        public static double TotalWidth { get { return 400;} }
        public static Color BeginColor
        {
            get { return (Color)ColorConverter.ConvertFromString("#0871FF"); }
        }
        public static Color EndColor
        {
            get { return (Color)ColorConverter.ConvertFromString("#94FFD4"); }
        }

        /// <summary>
        /// The distance from the begin colour to the end colour on each channel, fixed at
        /// construction; CurColor scales it by Value/100.
        /// </summary>
        double Diff_R = EndColor.R - BeginColor.R;
        double Diff_G = EndColor.G - BeginColor.G;
        double Diff_B = EndColor.B - BeginColor.B;

        private double _value;
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;

                OnPropertyChanged("Value");
                OnPropertyChanged("CurWidth");
                OnPropertyChanged("CurColor");
            }
        }

        public double CurWidth
        {
            get
            {
                // Value 25 gives 400 * 25 / 100 = 100.
                return TotalWidth * Value / 100.0d;
            }
        }
        
        public Color CurColor
        {
            get
            {
                // At Value 0 the begin colour is returned unchanged, and each channel moves
                // further toward the end colour as Value rises.
                var result = BeginColor;
                result.R += (byte)(Diff_R * (Value / 100.0d));
                result.G += (byte)(Diff_G * (Value / 100.0d));
                result.B += (byte)(Diff_B * (Value / 100.0d));
                return result;
            }
        }

        private string _used;
        private string _left;

        public string Used 
        {
            get => _used;
            set
            {
                _used = value;
                OnPropertyChanged("Used");
            }
        }

        public string Left
        {
            get => _left;
            set
            {
                _left = value;
                OnPropertyChanged("Left");
            }
        }

        public ProgressViewModel()
        {
        }
    }
}
