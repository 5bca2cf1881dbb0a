using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.EthernetInput;
using SymeBex.FenreRia.Interfaces;
using System.Collections.Generic;

namespace DravaFen.Features.Input
{
    public partial class InputsWizard
    {
        /// <summary>
        /// Dependency properties that back the wizard's bindable inputs, so XAML bindings and
        /// change notification work through WPF.
        /// </summary>
        public static readonly System.Windows.DependencyProperty? ButtonMarginProperty;
        public static readonly System.Windows.DependencyProperty? ButtonSizeProperty;
        public static readonly System.Windows.DependencyProperty? HDSDCamerasProperty;
        public static readonly System.Windows.DependencyProperty? InputsProperty;
        public static readonly System.Windows.DependencyProperty? RayfinConnectionVMProperty;
        public static readonly System.Windows.DependencyProperty? RTSPCamerasProperty;
        public static readonly System.Windows.DependencyProperty? RTSPConnectionServiceProperty;
        public static readonly System.Windows.DependencyProperty? TransitionerProperty;

        /// <summary>
        /// Cameras reachable over RTSP that the wizard can offer.
        /// </summary>
        public IEnumerable<SymeBex.FenreRia.Services.IRTSPCamera> RTSPCameras { get; set; }
        public int ButtonSize { get; set; }
        public SymeBex.FenreRia.Services.RayfinConnectionVM RayfinConnectionVM { get; set; }
        public RTSPConnectionService RTSPConnectionService { get; set; }
        public SoldeNia.Core.Desktop.Services.TransitionerService Transitioner { get; set; }
        public IEnumerable<IPreviewInputVM> Inputs { get; set; }
        /// <summary>
        /// Cameras detected on HD/SD inputs.
        /// </summary>
        public IEnumerable<SymeBex.FenreRia.ViewModels.DetectedVideoVM> HDSDCameras { get; set; }
        public System.Windows.Thickness ButtonMargin { get; set; }
    }
}
