using Avalonia.Data.Converters;

namespace Valmetix.Avalonia
{
    /// <summary>
    /// Shows an int with a format such as "{0} Hz" and reads it back.
    /// </summary>
    public class FormattedIntConverter : FormattedIntConverterBase, IValueConverter
    {
    }
}
