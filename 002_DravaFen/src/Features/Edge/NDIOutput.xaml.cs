using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Interaction logic for NDIOutput.xaml
    /// </summary>
    public partial class NDIOutput : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML for the NDI output view.
        /// </summary>
        public NDIOutput()
        {
            InitializeComponent();
        }
    }
}
