/*
 * Maps an integer index to a colour from one of two parallel eight-entry palettes, wrapping around
 * past the end; the flag picks the paler partner of the same slot instead of the strong one.
 */
using System.Drawing;

namespace TalbeNia.Shared
{
    public static class ColorContainer
    {
        private static Color[] _firstColor =
        {
            Color.Maroon
            , Color.OliveDrab
            , Color.LightSeaGreen
            , Color.Crimson
            , Color.Orange
            , Color.Gray
            , Color.Goldenrod
            , Color.Lime

        };

        private static Color[] _secondColor =
        {
            Color.IndianRed
            , Color.YellowGreen
            , Color.PaleTurquoise
            , Color.Pink
            , Color.Wheat
            , Color.Silver
            , Color.Khaki
            , Color.PaleGreen
        };

        public static Color GetColor(int index, bool isGradientPair)
        {
            // The remainder is taken against _firstColor only, so both arrays must keep the same
            // length; for example, index 10 gives 10 % 8 = 2, which is LightSeaGreen, or
            // PaleTurquoise for a gradient pair. A negative index gives a negative remainder and
            // so is outside both arrays.
            int loopColorIndex = index % (_firstColor.Length);

            if (isGradientPair)
            {
                return _secondColor[loopColorIndex];
            }
            else
            {
                return _firstColor[loopColorIndex];
            }
        }
    }
}
