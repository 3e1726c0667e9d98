// Stand-in of the utility's string helpers (Utility.Utility).
using System;
using System.Globalization;

namespace Utility
{
    public class Utility
    {
        // sign only when negative, integer part padded to intDigits, decDigits decimals
        public static string Float2Str(float value, int intDigits, int decDigits)
        {
            string format = new string('0', intDigits) + "." + new string('0', decDigits);
            return (value < 0 ? "-" : "") + Math.Abs(value).ToString(format, CultureInfo.InvariantCulture);
        }

        // the number in the text, 0 for text that is no number
        public static float Str2Float(string text)
        {
            float value = 0;
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
    }
}
