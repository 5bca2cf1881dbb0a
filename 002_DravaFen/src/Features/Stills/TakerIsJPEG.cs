/*
 * Converts a picture taker to true only when it is a FrameGrabService whose IsJpeg is true. Any
 * other value, null included, gives false. Converting back is not supported.
 */
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DravaFen.Features.Stills
{
    public class TakerIsJPEG : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is FrameGrabService { IsJpeg: true };
        }
    }
}
