/*
 * Code-behind for the data output wizard view; it only loads its markup.
 */
using System.Windows.Controls;
using DravaFen.Features.Rayfin;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Interaction logic for DataOutputWizard.xaml
    /// </summary>
    public partial class DataOutputWizard : UserControl
    {
        public DataOutputWizard()
        {
            InitializeComponent();
        }
    }
}
