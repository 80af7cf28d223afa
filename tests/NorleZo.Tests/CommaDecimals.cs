using System;
using System.Globalization;

namespace NorleZo.Tests
{
    /// <summary>
    /// Runs code as on a machine whose culture writes 2,5 for two and a half.
    /// </summary>
    internal static class CommaDecimals
    {
        public static void Run(Action action)
        {
            CultureInfo previous = CultureInfo.CurrentCulture;
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }
    }
}
