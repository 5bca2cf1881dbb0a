using System;
using System.Globalization;
using System.Windows.Data;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// One-way binding converter; ConvertBack always throws.
    /// </summary>
    public class PictureTakerToBoolConverter : IValueConverter
    {

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Whether the picture taker is the one that the parameter names.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().Name == parameter as string;
        }
    }
}
