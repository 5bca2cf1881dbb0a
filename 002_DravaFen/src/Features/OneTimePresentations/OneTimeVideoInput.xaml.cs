/*
 * Code-behind for a view that exposes a StartCommand dependency property for its XAML to use; it
 * is registered without metadata, so it is null until bound or set.
 */
using System.Windows;
using System.Windows.Input;

namespace DravaFen.Features.OneTimePresentations
{
    /// <summary>
    /// Interaction logic for OneTimeVideoInput.xaml
    /// </summary>
    public partial class OneTimeVideoInput : System.Windows.Controls.UserControl
    {
        public static readonly System.Windows.DependencyProperty StartCommandProperty = DependencyProperty.Register(nameof(StartCommand), typeof(ICommand), typeof(OneTimeVideoInput));

        public System.Windows.Input.ICommand StartCommand
        {
            get => (ICommand)GetValue(StartCommandProperty);
            set => SetValue(StartCommandProperty, value);
        }

        public OneTimeVideoInput()
        {
            InitializeComponent();
        }
    }
}
