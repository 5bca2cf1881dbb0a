using System.Windows;
using System.Windows.Input;

namespace DravaFen.Features.OneTimePresentations
{
    /// <summary>
    /// Interaction logic for OneTimeVideoInput.xaml
    /// </summary>
    public class OneTimeVideoInput : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Backing dependency property, so the start command can be bound from XAML.
        /// </summary>
        public static readonly System.Windows.DependencyProperty StartCommandProperty;

        public System.Windows.Input.ICommand StartCommand { get; set; }
    }
}
