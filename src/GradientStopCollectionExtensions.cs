/*
 * Finds the color at a given offset along a gradient by linear interpolation between the two stops
 * around that offset; the disk information screen uses it to tint the usage percentage.
 */
using System.Linq;
using System.Windows.Media;

namespace GarteZa
{
    public static class GradientStopCollectionExtensions
    {
        public static Color GetRelativeColor(this GradientStopCollection gsc, double offset)
        {
            // A stop placed exactly at the offset is returned unchanged.
            var gStop = gsc.SingleOrDefault(f => f.Offset == offset);

            if (gStop != null)
            {
                return gStop.Color;
            }

            // Starting from the outermost stops, the loop narrows them to the nearest stop below
            // the offset and the nearest stop above it.
            var gsMinus = gsc.Where(w => w.Offset == gsc.Min(m => m.Offset)).First();
            var gsPlus = gsc.Where(w => w.Offset == gsc.Max(m => m.Offset)).First();

            foreach (var s in gsc)
            {
                if (s.Offset < offset && s.Offset > gsMinus.Offset)
                {
                    gsMinus = s;
                }

                if (s.Offset > offset && s.Offset < gsPlus.Offset)
                {
                    gsPlus = s;
                }
            }

            // Each channel is blended in scRGB floats. With stops at 0 and 1 and an offset of
            // 0.25, each channel lands a quarter of the way from the lower stop's value to the
            // upper stop's.
            Color result = new Color()
            {
                ScA = (float)((offset - gsMinus.Offset) * (gsPlus.Color.ScA - gsMinus.Color.ScA) / (gsPlus.Offset - gsMinus.Offset) + gsMinus.Color.ScA),
                ScR = (float)((offset - gsMinus.Offset) * (gsPlus.Color.ScR - gsMinus.Color.ScR) / (gsPlus.Offset - gsMinus.Offset) + gsMinus.Color.ScR),
                ScG = (float)((offset - gsMinus.Offset) * (gsPlus.Color.ScG - gsMinus.Color.ScG) / (gsPlus.Offset - gsMinus.Offset) + gsMinus.Color.ScG),
                ScB = (float)((offset - gsMinus.Offset) * (gsPlus.Color.ScB - gsMinus.Color.ScB) / (gsPlus.Offset - gsMinus.Offset) + gsMinus.Color.ScB)
            };

            return result;
        }
    }
}
