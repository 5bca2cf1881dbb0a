using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DravaFen.Features.Rayfin
{
    public class RGBConverter : IValueConverter
    {
        /// <summary>
        /// An explicit parameterless constructor, so XAML can create the converter as a resource.
        /// </summary>
        public RGBConverter() { }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
