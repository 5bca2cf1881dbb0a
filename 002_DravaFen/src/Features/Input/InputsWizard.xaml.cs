/*
 * Code-behind for the inputs wizard control. It loads its XAML and declares dependency properties
 * through which the owner supplies input view models, detected cameras, connection services, the
 * transitioner and button sizing. Each CLR property only wraps GetValue and SetValue on its
 * registered property, so whatever bindings, styles or XAML set there is what the wrapper returns.
 * No registration gives metadata, so an unset property holds its type's default value.
 */
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.EthernetInput;
using SymeBex.FenreRia.Interfaces;
using System.Collections.Generic;

namespace DravaFen.Features.Input
{
    public partial class InputsWizard
    {
        /// <summary>
        /// Unset, the margin is a zero Thickness and ButtonSize below is 0.
        /// </summary>
        public static readonly System.Windows.DependencyProperty? ButtonMarginProperty = System.Windows.DependencyProperty.Register(nameof(ButtonMargin), typeof(System.Windows.Thickness), typeof(InputsWizard));
        public static readonly System.Windows.DependencyProperty? ButtonSizeProperty = System.Windows.DependencyProperty.Register(nameof(ButtonSize), typeof(int), typeof(InputsWizard));
        /// <summary>
        /// Reference-typed properties such as these camera lists stay null until they are bound or
        /// set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty? HDSDCamerasProperty = System.Windows.DependencyProperty.Register(nameof(HDSDCameras), typeof(IEnumerable<SymeBex.FenreRia.ViewModels.DetectedVideoVM>), typeof(InputsWizard));
        public static readonly System.Windows.DependencyProperty? InputsProperty = System.Windows.DependencyProperty.Register(nameof(Inputs), typeof(IEnumerable<IPreviewInputVM>), typeof(InputsWizard));
        public static readonly System.Windows.DependencyProperty? RayfinConnectionVMProperty = System.Windows.DependencyProperty.Register(nameof(RayfinConnectionVM), typeof(SymeBex.FenreRia.Services.RayfinConnectionVM), typeof(InputsWizard));
        public static readonly System.Windows.DependencyProperty? RTSPCamerasProperty = System.Windows.DependencyProperty.Register(nameof(RTSPCameras), typeof(IEnumerable<SymeBex.FenreRia.Services.IRTSPCamera>), typeof(InputsWizard));
        public static readonly System.Windows.DependencyProperty? RTSPConnectionServiceProperty = System.Windows.DependencyProperty.Register(nameof(RTSPConnectionService), typeof(RTSPConnectionService), typeof(InputsWizard));
        public static readonly System.Windows.DependencyProperty? TransitionerProperty = System.Windows.DependencyProperty.Register(nameof(Transitioner), typeof(SoldeNia.Core.Desktop.Services.TransitionerService), typeof(InputsWizard));

        public IEnumerable<SymeBex.FenreRia.Services.IRTSPCamera> RTSPCameras { get => (IEnumerable<SymeBex.FenreRia.Services.IRTSPCamera>)GetValue(RTSPCamerasProperty); set => SetValue(RTSPCamerasProperty, value); }
        /// <summary>
        /// The cast to int works even while the property is unset, since the default with no
        /// metadata is a boxed int 0.
        /// </summary>
        public int ButtonSize { get => (int)GetValue(ButtonSizeProperty); set => SetValue(ButtonSizeProperty, value); }
        public SymeBex.FenreRia.Services.RayfinConnectionVM RayfinConnectionVM { get => (SymeBex.FenreRia.Services.RayfinConnectionVM)GetValue(RayfinConnectionVMProperty); set => SetValue(RayfinConnectionVMProperty, value); }
        public RTSPConnectionService RTSPConnectionService { get => (RTSPConnectionService)GetValue(RTSPConnectionServiceProperty); set => SetValue(RTSPConnectionServiceProperty, value); }
        public SoldeNia.Core.Desktop.Services.TransitionerService Transitioner { get => (SoldeNia.Core.Desktop.Services.TransitionerService)GetValue(TransitionerProperty); set => SetValue(TransitionerProperty, value); }
        /// <summary>
        /// XAML bindings go straight to InputsProperty and skip this wrapper, so logic added to a
        /// setter here would not run for them.
        /// </summary>
        public IEnumerable<IPreviewInputVM> Inputs { get => (IEnumerable<IPreviewInputVM>)GetValue(InputsProperty); set => SetValue(InputsProperty, value); }
        public IEnumerable<SymeBex.FenreRia.ViewModels.DetectedVideoVM> HDSDCameras { get => (IEnumerable<SymeBex.FenreRia.ViewModels.DetectedVideoVM>)GetValue(HDSDCamerasProperty); set => SetValue(HDSDCamerasProperty, value); }
        public System.Windows.Thickness ButtonMargin { get => (System.Windows.Thickness)GetValue(ButtonMarginProperty); set => SetValue(ButtonMarginProperty, value); }

        public InputsWizard()
        {
            InitializeComponent();
        }
    }
}
