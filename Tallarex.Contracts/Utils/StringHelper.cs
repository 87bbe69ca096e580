using System.Globalization;

namespace Tallarex.Contracts.Utils
{
    public static class StringHelper
    {
        /// <summary>
        /// The value rounded to the given decimals, in the current culture, as double.TryParse
        /// reads it back.
        /// </summary>
        public static string Double(double value, int decimals)
        {
            return value.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }
    }
}
