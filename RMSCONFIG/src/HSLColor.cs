using System;
using System.Drawing;

namespace RMSCONFIG
{
    /// <summary>
    /// Colours given by hue, saturation and lightness; used for distinct chart curves.
    /// </summary>
    public static class HSLColor
    {
        /// <summary>
        /// A distinct colour per curve index: the hue steps by the golden angle so neighbours differ clearly.
        /// </summary>
        public static Color GetChartColor(int index)
        {
            double hue = (index * 137.508) % 360.0;
            return FromHSL(hue, 0.75, index % 2 == 0 ? 0.40 : 0.50);
        }

        /// <summary>
        /// Hue in degrees, saturation and lightness from 0 to 1.
        /// </summary>
        public static Color FromHSL(double hue, double saturation, double lightness)
        {
            double c = (1 - Math.Abs(2 * lightness - 1)) * saturation;
            double x = c * (1 - Math.Abs((hue / 60.0) % 2 - 1));
            double m = lightness - c / 2;
            double r = 0, g = 0, b = 0;
            switch ((int)(hue / 60.0) % 6)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }
}
