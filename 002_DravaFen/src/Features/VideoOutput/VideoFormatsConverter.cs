/*
 * Turns a sequence of eMVideoFormat values into a list of display strings by passing each through
 * one shared VideoFormatConverter. Any other value type makes the cast throw.
 */
using MPLATFORMLib;
using System.Windows.Data;

namespace DravaFen.Features.VideoOutput
{
    internal class VideoFormatsConverter : IValueConverter
    {
        private readonly VideoFormatConverter format = new();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((IEnumerable<eMVideoFormat>)value).Select(f => format.Convert(f, typeof(string), parameter, culture)).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
