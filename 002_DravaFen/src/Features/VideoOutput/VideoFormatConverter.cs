/*
 * Binding converter that shows an eMVideoFormat as text by taking its enum name and removing
 * Prefix, so eVidFormatNTSC shows as NTSC. Converting back is not supported.
 */
using MPLATFORMLib;
using System.Windows.Data;

namespace DravaFen.Features.VideoOutput
{
    internal class VideoFormatConverter : IValueConverter
    {
        private const string Prefix = "eVidFormat";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.ToString().Replace(Prefix, string.Empty);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
