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
    }
}
