using UnityEngine;

namespace naichilab
{
    /// <summary>
    /// Colours from hue, saturation and value.
    /// </summary>
    public static class ColorHsv
    {
        /// <summary>Hue 0 to 360, saturation and value 0 to 255.</summary>
        public static Color FromHsv(int h, int s, int v)
        {
            float value = v / 255f;
            float chroma = value * s / 255f;
            float sector = (h % 360 + 360) % 360 / 60f;
            float x = chroma * (1 - System.Math.Abs(sector % 2 - 1));
            var (r, g, b) = (int)sector switch
            {
                0 => (chroma, x, 0f),
                1 => (x, chroma, 0f),
                2 => (0f, chroma, x),
                3 => (0f, x, chroma),
                4 => (x, 0f, chroma),
                _ => (chroma, 0f, x),
            };
            float m = value - chroma;
            return new Color(r + m, g + m, b + m);
        }
    }
}
