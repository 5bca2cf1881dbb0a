/*
 * Code-behind for the dialog that EventCreationVM shows when adding an event category.
 */
using System.Windows.Controls;

namespace DravaFen.Features.Eventing
{
    /// <summary>
    /// Interaction logic for NewEventCategoryDialog.xaml
    /// </summary>
    public partial class NewEventCategoryDialog : UserControl
    {
        public NewEventCategoryDialog()
        {
            InitializeComponent();
        }
    }
}
