using System.Windows.Controls;

namespace DravaFen.Features.Eventing
{
    /// <summary>
    /// Interaction logic for NewEventDialog.xaml
    /// </summary>
    public partial class NewEventDialog : UserControl
    {
        public NewEventDialog()
        {
            InitializeComponent();
        }
    }
}
