using System;
using System.Drawing;
using System.Globalization;
using ArchestrA.AlarmGrid.UI;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>
    /// Texts of the string tables, number checks, query splitting and colour conversions.
    /// </summary>
    public static class StringUtil
    {
        /// <summary>Error message of the key, formatted with the arguments; the key itself when the table has none.</summary>
        public static string GetErrorMessage(string key, params object[] args)
        {
            return Format(FENTEVEX_Error.ResourceManager.GetString(key, FENTEVEX_Error.Culture), key, args);
        }

        /// <summary>Localized text of the key, formatted with the arguments; the key itself when the table has none.</summary>
        public static string GetLocalizationString(string key, params object[] args)
        {
            if (string.IsNullOrEmpty(key))
                return key;
            return Format(FENTEVEX.ResourceManager.GetString(key, FENTEVEX.Culture), key, args);
        }

        public static string GetDescription(string key)
        {
            return FENTEVEX_Description.ResourceManager.GetString(key, FENTEVEX_Description.Culture) ?? key;
        }

        private static string Format(string text, string key, object[] args)
        {
            if (text == null)
                text = key;
            return (args == null || args.Length == 0) ? text : string.Format(text, args);
        }

        public static string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }

        public static bool IsInteger(string value)
        {
            int result;
            return IsInteger(value, out result);
        }

        public static bool IsInteger(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result);
        }

        public static bool IsPositiveInteger(string value)
        {
            int result;
            return IsInteger(value, out result) && result > 0;
        }

        public static bool IsNumeric(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result);
        }

        public static bool IsDecimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>Splits an alarm query into its parts ("\\node\provider!group ..."), separated by blanks or commas.</summary>
        public static string[] SplitQuerys(string querys)
        {
            if (querys == null)
                return new string[0];
            return querys.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string CheckNull(string value)
        {
            return value ?? string.Empty;
        }

        public static string ConvertObjToString(object value)
        {
            return (value == null || value == DBNull.Value) ? string.Empty : value.ToString();
        }

        /// <summary>Length in bytes of a double-byte character set: characters above 255 count twice.</summary>
        public static int GetDoubleByteLength(string value)
        {
            int length = 0;
            if (value != null)
                foreach (char c in value)
                    length += c > 255 ? 2 : 1;
            return length;
        }

        /// <summary>The leading characters of the text that fit in the given double-byte length.</summary>
        public static string GetDoubleByteStringLeft(string value, int length)
        {
            if (value == null)
                return value;
            int used = 0;
            for (int i = 0; i < value.Length; i++)
            {
                used += value[i] > 255 ? 2 : 1;
                if (used > length)
                    return value.Substring(0, i);
            }
            return value;
        }

        /// <summary>Colour as its ARGB number (the saved return-to-normal colours are read back through ConvertIntegerToColor).</summary>
        public static int ConvertColorToInteger(Color color)
        {
            return color.ToArgb();
        }

        public static Color ConvertIntegerToColor(int value)
        {
            return Color.FromArgb(value);
        }

        /// <summary>Colour as "R,G,B" text.</summary>
        public static string ConvertColorToRGB(this Color color)
        {
            return color.R + "," + color.G + "," + color.B;
        }

        /// <summary>Colour from "R,G,B" text; a known colour name is accepted too.</summary>
        public static Color ConvertRGBToColor(this string rgb)
        {
            if (string.IsNullOrEmpty(rgb))
                return Color.Empty;
            string[] parts = rgb.Split(',');
            if (parts.Length == 3)
                return Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
            return Color.FromName(rgb.Trim());
        }
    }
}
