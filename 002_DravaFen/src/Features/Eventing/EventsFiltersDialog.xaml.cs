using System.Windows.Controls;

namespace DravaFen.Features.Eventing
{
    /// <summary>
    /// Interaction logic for EventsFiltersDialog.xaml
    /// </summary>
    public partial class EventsFiltersDialog : UserControl
    {
        public EventsFiltersDialog()
        {
            InitializeComponent();
        }
    }
}
