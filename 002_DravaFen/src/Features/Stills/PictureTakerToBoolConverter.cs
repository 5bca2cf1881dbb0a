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

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("gap: issue 14");
        }
    }
}
