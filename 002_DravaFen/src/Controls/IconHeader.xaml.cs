/*
 * Shows a header text next to an icon geometry. Header and Icon are dependency properties, so
 * markup can bind them, and their wrappers read and write the registered values through GetValue
 * and SetValue.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for IconHeader.xaml
    /// </summary>
    public partial class IconHeader : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null and no callback runs when the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(IconHeader));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(Geometry), typeof(IconHeader));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(IconHeader));
        public Geometry Icon { get => (Geometry)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public Thickness Margin { get; set; }

        public IconHeader()
        {
            InitializeComponent();
        }
    }
}
