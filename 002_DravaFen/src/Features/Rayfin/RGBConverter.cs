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

        /// <summary>
        /// A white balance gain (0 to 3) as the colour of its channel, named by the parameter "R", "G" or "B".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            byte level = (byte)(Math.Clamp(System.Convert.ToDouble(value, culture), 0, 3) / 3 * 255);
            return new System.Windows.Media.SolidColorBrush($"{parameter}" switch
            {
                "R" => System.Windows.Media.Color.FromRgb(level, 0, 0),
                "G" => System.Windows.Media.Color.FromRgb(0, level, 0),
                _ => System.Windows.Media.Color.FromRgb(0, 0, level)
            });
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
