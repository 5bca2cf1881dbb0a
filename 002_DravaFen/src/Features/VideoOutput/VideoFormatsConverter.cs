using MPLATFORMLib;
using System.Windows.Data;

namespace DravaFen.Features.VideoOutput
{
    /// <summary>
    /// Converts a list of MPlatform video formats for display in bindings.
    /// </summary>
    internal class VideoFormatsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("gap: issue 16");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
