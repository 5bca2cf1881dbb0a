/*
 * Code-behind for the data match view. Four bool dependency properties switch parts of the view on
 * or off: ShowDataPreview, ShowFormat and ShowMatchingOptions default to true, and ShowLastMatch
 * defaults to false. Selection changes in the list are passed on to the data match view model.
 */
using System.Windows;
using System.Windows.Controls;
using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// Interaction logic for DataMatchView.xaml
    /// </summary>
    public partial class DataMatchView : UserControl
    {
        public DataMatchView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the whole event args to SelectionChangedCmd only when the DataContext is a
        /// DataMatchVM; with any other DataContext, or none, the change is dropped.
        /// </summary>
        private void Inputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as SymeBex.Overlay.ViewModels.Overlays.DataMatchVM)?.SelectionChangedCmd.Execute(e);
        }

        /// <summary>
        /// This wrapper, like the others, goes straight to GetValue and SetValue; bindings and
        /// styles set the dependency property directly and bypass it.
        /// </summary>
        public bool ShowLastMatch
        {
            get => (bool)GetValue(ShowLastMatchProperty);
            set => SetValue(ShowLastMatchProperty, value);
        }

        public bool ShowDataPreview
        {
            get => (bool)GetValue(ShowDataPreviewProperty);
            set => SetValue(ShowDataPreviewProperty, value);
        }

        public bool ShowFormat
        {
            get => (bool)GetValue(ShowFormatProperty);
            set => SetValue(ShowFormatProperty, value);
        }

        public bool ShowMatchingOptions
        {
            get => (bool)GetValue(ShowMatchingOptionsProperty);
            set => SetValue(ShowMatchingOptionsProperty, value);
        }

        public static readonly DependencyProperty ShowDataPreviewProperty =
            DependencyProperty.Register(nameof(ShowDataPreview),
                typeof(bool),
                typeof(DataMatchView),
                new PropertyMetadata(true));

        public static readonly DependencyProperty ShowFormatProperty =
            DependencyProperty.Register(nameof(ShowFormat),
                typeof(bool),
                typeof(DataMatchView),
                new PropertyMetadata(true));

        /// <summary>
        /// The only one of the four that starts hidden, so the last match shows only when a parent
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty ShowLastMatchProperty =
            DependencyProperty.Register(nameof(ShowLastMatch),
                typeof(bool),
                typeof(DataMatchView),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ShowMatchingOptionsProperty =
            DependencyProperty.Register(nameof(ShowMatchingOptions),
                typeof(bool),
                typeof(DataMatchView),
                new PropertyMetadata(true));
    }
}
