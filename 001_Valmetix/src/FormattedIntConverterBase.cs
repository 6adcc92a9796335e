/*
 * Formats an int for display through an optional composite format and parses it back by stripping
 * the format's literal text. For example, with format "{0} dB", 30 becomes "30 dB".
 */
using System;
using System.Globalization;

namespace Valmetix
{
    public class FormattedIntConverterBase
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int valueint = (int)value;
            string format = (string)parameter;
            if (string.IsNullOrWhiteSpace(format)) return valueint.ToString();
            return string.Format(format, valueint);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return 0;
            string valueString = value as string;
            string format = (string)parameter;
            int valueint;
            //if format ist given remove all {0} from value
            if (!string.IsNullOrWhiteSpace(format))
            {
                // Splitting "{0} dB" on "{0}" leaves " dB", so "30 dB" becomes "30" before
                // parsing; text that doesn't parse yields 0.
                var exclStrings = format.Split(new string[] { "{0}" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var ex in exclStrings) valueString = valueString.Replace(ex, "");
            }
            int.TryParse(valueString, out valueint);
            return valueint;
        }
    }
}
