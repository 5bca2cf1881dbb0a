/*
 * Code-behind for StreamUrlDialog; the constructor only loads its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;
using DravaFen.ViewModels;

namespace DravaFen.Features.OneTimePresentations
{
    /// <summary>
    /// Interaction logic for StreamUrlDialog.xaml
    /// </summary>
    public partial class StreamUrlDialog : UserControl
    {
        public StreamUrlDialog()
        {
            InitializeComponent();
        }
    }
}
