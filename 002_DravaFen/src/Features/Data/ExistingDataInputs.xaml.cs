/*
 * Code-behind for the list of existing data inputs or outputs, with two dependency properties for
 * its markup: IO, a string that defaults to Input/Output, and ShowTitle, which defaults to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Data {
    /// <summary>
    /// Interaction logic for ExistingDataInputs.xaml
    /// </summary>
    public partial class ExistingDataInputs : UserControl {
        public ExistingDataInputs() {
            InitializeComponent();
        }

#pragma warning disable CA2211 // Non-constant fields should not be visible
        /// <summary>
        /// Registered with this control as owner, so each instance keeps its own value and the
        /// default applies until a parent sets one.
        /// </summary>
        public static readonly DependencyProperty IOProperty = DependencyProperty.Register(nameof(IO), typeof(string), typeof(ExistingDataInputs),
            new PropertyMetadata("Input/Output"));

        public string IO {
            get => (string)GetValue(IOProperty);
            set => SetValue(IOProperty, value);
        }

        public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register(nameof(ShowTitle), typeof(bool), typeof(ExistingDataInputs),
            new PropertyMetadata(true));

        public bool ShowTitle {
            get => (bool)GetValue(ShowTitleProperty);
            set => SetValue(ShowTitleProperty, value);
        }
#pragma warning restore CA2211 // Non-constant fields should not be visible
    }
}
