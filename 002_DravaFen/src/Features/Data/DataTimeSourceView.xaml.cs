/*
 * Code-behind for the time source view; it passes the input list's selection changes to the
 * DataTimeSourceVM in its DataContext, if there is one.
 */
using System.Windows.Controls;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Interaction logic for DataTimeSourceView.xaml
    /// </summary>
    public partial class DataTimeSourceView : UserControl
    {
        public DataTimeSourceView()
        {
            InitializeComponent();
        }

        private void Inputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as DataTimeSourceVM)?.SelectionChangedCmd.Execute(e);
        }
    }
}
