/*
 * Loads the page's XAML and exposes one dependency property, PreviewVM, that carries the preview
 * view model. Because it is a dependency property, the hosting markup can bind it, and its
 * metadata flags AffectsRender, so a new value marks the control for re-render.
 */
namespace DravaFen.Pages {
    using System.Windows;
    using System.Windows.Controls;
    using SoldeNia.Standard.Models;
    using DravaFen.ViewModels;
    using DravaFen.Views;
    using SoldeNia.WPF.Shared.Unsorted;
    using System.Windows.Media.Converters;
    using SymeBex.FenreRia.ViewModels;

    /// <summary>
    /// Interaction logic for OverlayPage.xaml
    /// </summary>
    public partial class OverlayPage : UserControl
    {
        public OverlayPage()
        {
            // Loads the XAML markup; named elements declared there are only assigned once this
            // call has run.
            InitializeComponent();
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Holds the dependency property value for the <see cref="PreviewVM" /> property.
        /// </summary>
        public static readonly DependencyProperty PreviewVMProperty =
            DependencyProperty.Register(
                nameof(OverlayPage.PreviewVM), 
                typeof(PreviewVM),
                typeof(OverlayPage),
                new FrameworkPropertyMetadata(
                    default(PreviewVM), 
                    FrameworkPropertyMetadataOptions.AffectsRender));
        
        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets <see cref="PreviewVM"/>.
        /// </summary>
        public PreviewVM PreviewVM {
            // The cast relies on the registration declaring PreviewVM as the type, with null as
            // the default when nothing was set.
            get { return (PreviewVM)this.GetValue(OverlayPage.PreviewVMProperty); }
            set { this.SetValue(OverlayPage.PreviewVMProperty, value); }
        }
    }
}
