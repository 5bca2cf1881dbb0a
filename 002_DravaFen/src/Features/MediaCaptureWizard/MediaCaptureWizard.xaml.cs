/*
 * Code-behind for the media capture wizard view. It exposes the services the XAML binds to as
 * dependency properties and handles the close button. Close_Click casts the DataContext to
 * MediaCaptureService, so the DataContext must be one or the cast throws. Closing clears that
 * service's ShowMediaCaptureWizard flag and broadcasts DVRWizardClosed through the default
 * WeakReferenceMessenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using SoldeNia.Core.Desktop.Services;
using DravaFen.Features.Recording;
using DravaFen.Services;
using SymeBex.DVR.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
    /// <summary>
    /// Interaction logic for MediaCaptureWizard.xaml
    /// </summary>
    public partial class MediaCaptureWizard : System.Windows.Controls.UserControl
    {
        public MediaCaptureWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the wizard and tells the program it closed.
        /// </summary>
        void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ((DravaFen.MediaCaptureWizard.MediaCaptureService)DataContext).ShowMediaCaptureWizard = false;
            // Sent after the flag is cleared, so receivers already find ShowMediaCaptureWizard
            // false.
            WeakReferenceMessenger.Default.Send(new SymeBex.Messaging.Models.DVRWizardClosed());
        }
        /// <summary>
        /// These four are registered without metadata, so each defaults to null until it is set or
        /// bound.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BlackboxServiceProperty = System.Windows.DependencyProperty.Register(nameof(BlackboxService), typeof(SymeBex.DVR.ViewModels.BlackboxService), typeof(MediaCaptureWizard));
        public static readonly System.Windows.DependencyProperty FrameGrabServiceProperty = System.Windows.DependencyProperty.Register(nameof(FrameGrabService), typeof(DravaFen.Services.FrameGrabService), typeof(MediaCaptureWizard));
        public static readonly System.Windows.DependencyProperty SoldeNiaRecordingVMProperty = System.Windows.DependencyProperty.Register(nameof(SoldeNiaRecordingVM), typeof(DravaFen.Features.Recording.SoldeNiaRecorderVM), typeof(MediaCaptureWizard));
        public static readonly System.Windows.DependencyProperty TransitionerProperty = System.Windows.DependencyProperty.Register(nameof(Transitioner), typeof(SoldeNia.Core.Desktop.Services.TransitionerService), typeof(MediaCaptureWizard));

        public SoldeNia.Core.Desktop.Services.TransitionerService Transitioner { get => (SoldeNia.Core.Desktop.Services.TransitionerService)GetValue(TransitionerProperty); set => SetValue(TransitionerProperty, value); }
        public DravaFen.Features.Recording.SoldeNiaRecorderVM SoldeNiaRecordingVM { get => (DravaFen.Features.Recording.SoldeNiaRecorderVM)GetValue(SoldeNiaRecordingVMProperty); set => SetValue(SoldeNiaRecordingVMProperty, value); }
        public SymeBex.DVR.ViewModels.BlackboxService BlackboxService { get => (SymeBex.DVR.ViewModels.BlackboxService)GetValue(BlackboxServiceProperty); set => SetValue(BlackboxServiceProperty, value); }
        public DravaFen.Services.FrameGrabService FrameGrabService { get => (DravaFen.Services.FrameGrabService)GetValue(FrameGrabServiceProperty); set => SetValue(FrameGrabServiceProperty, value); }
    }
}
