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
    public class MediaCaptureWizard : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Dependency properties so the wizard's services can be bound from XAML rather than passed
        /// in code.
        /// </summary>
        public static readonly System.Windows.DependencyProperty BlackboxServiceProperty;
        public static readonly System.Windows.DependencyProperty FrameGrabServiceProperty;
        public static readonly System.Windows.DependencyProperty SoldeNiaRecordingVMProperty;
        public static readonly System.Windows.DependencyProperty TransitionerProperty;

        /// <summary>
        /// Moves between wizard pages.
        /// </summary>
        public SoldeNia.Core.Desktop.Services.TransitionerService Transitioner { get; set; }
        /// <summary>
        /// Recorder the chosen media settings apply to.
        /// </summary>
        public DravaFen.Features.Recording.SoldeNiaRecorderVM SoldeNiaRecordingVM { get; set; }
        public SymeBex.DVR.ViewModels.BlackboxService BlackboxService { get; set; }
        public DravaFen.Services.FrameGrabService FrameGrabService { get; set; }
    }
}
