/*
 * Code-behind of the proxy settings view: it only loads the markup and adds no logic.
 */
using DravaFen.Services;
using DravaFen.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProxySettings.xaml
    /// </summary>
    public partial class ProxySettings : UserControl
    {
        public ProxySettings()
        {
            InitializeComponent();
        }
    }
}
