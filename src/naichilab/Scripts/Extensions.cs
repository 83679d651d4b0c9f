using System;
using System.Globalization;

namespace naichilab.Scripts.Extensions
{
    /// <summary>
    /// Short number texts for the UI.
    /// </summary>
    public static class DoubleExtensions
    {
        static readonly string[] Units = { "K", "M", "B", "T" };

        /// <summary>
        /// At most two decimals below 1000, then three significant digits with K, M, B or T, e.g.
        /// 12345 gives "12.3K"; past T, scientific notation.
        /// </summary>
        public static string ToReadableString(this double value)
        {
            if (Math.Abs(value) < 1000) return value.ToString("0.##", CultureInfo.InvariantCulture);

            var scaled = value;
            foreach (var unit in Units)
            {
                scaled /= 1000;
                if (Math.Abs(scaled) < 1000) return ThreeDigits(scaled) + unit;
            }
            return value.ToString("0.00E+0", CultureInfo.InvariantCulture);
        }

        static string ThreeDigits(double value)
        {
            var decimals = Math.Abs(value) < 10 ? 2 : Math.Abs(value) < 100 ? 1 : 0;
            var p = Math.Pow(10, decimals);
            return (Math.Truncate(Math.Round(value * p, 6)) / p).ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }
}
