/*
 * A panel with a bindable Header text. The wrapper goes through the registered dependency
 * property, and the constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for SettingsPanel.xaml
    /// </summary>
    public partial class SettingsPanel : UserControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(SettingsPanel));
        public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        public SettingsPanel()
        {
            InitializeComponent();
        }
    }
}
