/*
 * Code-behind for the NewDirectoryDialog control; the constructor only loads its XAML through
 * InitializeComponent, with no logic here.
 */
using System.Windows;
using System.Windows.Controls;
using DravaFen.ViewModels;

namespace DravaFen.Features.Eventing
{
    /// <summary>
    /// Interaction logic for NewDirectoryDialog.xaml
    /// </summary>
    public partial class NewDirectoryDialog : UserControl
    {
        public NewDirectoryDialog()
        {
            InitializeComponent();
        }
    }
}
