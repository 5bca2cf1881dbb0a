/*
 * Declares a camera control panel whose commands and current readings all arrive through
 * dependency properties, so a host can bind them to a camera's view model. This class only stores
 * the command properties and IsSynced and never runs them. ExposureValue, ShutterSpeed, ISO and
 * FocusValue have change callbacks that write formatted text into named text elements from the
 * control's markup. ExposureStops is stored with no callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DravaFen.Features.Stills;

namespace DravaFen.Features.Rayfin;

public partial class RayfinControls : UserControl
{
   /// <summary>
   /// Command properties are registered without metadata, so each defaults to null until a host
   /// binds or sets it. Each registered name matches its wrapper's name, which XAML and bindings
   /// rely on to find the property.
   /// </summary>
   public static readonly DependencyProperty ExposureDownCmdProperty =
    DependencyProperty.Register("ExposureDownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ExposureUpCmdProperty =
    DependencyProperty.Register("ExposureUpCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ExposureStopsDownCmdProperty =
    DependencyProperty.Register("ExposureStopsDownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ExposureStopsUpCmdProperty =
    DependencyProperty.Register("ExposureStopsUpCmd", typeof(ICommand), typeof(RayfinControls));

   /// <summary>
   /// The focus commands come as a normal and a Faster pair for each direction; each is an
   /// independent property, so a host may bind them to different commands or leave some null.
   /// </summary>
   public static readonly DependencyProperty FocusFarCmdProperty =
    DependencyProperty.Register("FocusFarCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty FocusNearCmdProperty =
    DependencyProperty.Register("FocusNearCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty FocusFarFasterCmdProperty =
    DependencyProperty.Register("FocusFarFasterCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty FocusNearFasterCmdProperty =
    DependencyProperty.Register("FocusNearFasterCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty AFLimitCmdProperty =
    DependencyProperty.Register("AFLimitCmd", typeof(ICommand), typeof(RayfinControls));

   /// <summary>
   /// ISO, shutter and exposure each have their own up and down pair. Nothing here ties a command
   /// to the reading it changes, so a readout updates only when the host sets that reading.
   /// </summary>
   public static readonly DependencyProperty ISODownCmdProperty =
    DependencyProperty.Register("ISODownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ISOUpCmdProperty =
    DependencyProperty.Register("ISOUpCmd", typeof(ICommand), typeof(RayfinControls));

   /// <summary>
   /// The only bool flag here; with no metadata it defaults to false.
   /// </summary>
   public static readonly DependencyProperty IsSyncedProperty =
    DependencyProperty.Register("IsSynced", typeof(bool), typeof(RayfinControls));

   public static readonly DependencyProperty SetExposureCmdProperty =
    DependencyProperty.Register("SetExposureCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty SetExposureValueCmdProperty =
    DependencyProperty.Register("SetExposureValueCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty SetFocusCmdProperty =
    DependencyProperty.Register("SetFocusCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ShutterDownCmdProperty =
    DependencyProperty.Register("ShutterDownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ShutterUpCmdProperty =
    DependencyProperty.Register("ShutterUpCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ShutterLimitDownCmdProperty =
    DependencyProperty.Register("ShutterLimitDownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ShutterLimitUpCmdProperty =
    DependencyProperty.Register("ShutterLimitUpCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty SetShutterLimitCmdProperty =
    DependencyProperty.Register("SetShutterLimitCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ResetShutterLimitCmdProperty =
    DependencyProperty.Register("ResetShutterLimitCmd", typeof(ICommand), typeof(RayfinControls));

    /// <summary>
    /// These accept any ICommand, so a host can bind either one camera's commands or a multi-camera
    /// view model's commands.
    /// </summary>
    public static readonly DependencyProperty StartRDICmdProperty =
        DependencyProperty.Register("StartRDICmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty StopRDICmdProperty =
        DependencyProperty.Register("StopRDICmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty TakeStillCmdProperty =
        DependencyProperty.Register("TakeStillCmd", typeof(ICommand), typeof(RayfinControls));

    /// <summary>
    /// Typed as ICommand, so a parameterized command such as MultiSenseSettingsVM.ToggleLaserCmd
    /// fits; the parameter comes from whatever invokes the command.
    /// </summary>
    public static readonly DependencyProperty SetLampCmdProperty =
        DependencyProperty.Register("SetLampCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty ToggleLaserCmdProperty =
        DependencyProperty.Register("ToggleLaserCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty SetStrobeCmdProperty =
        DependencyProperty.Register("SetStrobeCmd", typeof(ICommand), typeof(RayfinControls));

    /// <summary>
    /// Zoom comes as a coarse pair and a Granular pair; each of the four is set independently.
    /// </summary>
    public static readonly DependencyProperty ZoomInCmdProperty =
        DependencyProperty.Register("ZoomInCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty ZoomOutCmdProperty =
        DependencyProperty.Register("ZoomOutCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty GranularZoomInCmdProperty =
        DependencyProperty.Register("GranularZoomInCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty GranularZoomOutCmdProperty =
        DependencyProperty.Register("GranularZoomOutCmd", typeof(ICommand), typeof(RayfinControls));

   /// <summary>
   /// The readout uses a three-section format: 0.7 shows as "+0.7 EV", -1.5 as "-1.5 EV" and zero
   /// as "0 EV". A nonzero value that rounds to zero at one decimal, such as 0.04, also takes the
   /// third section and shows "0 EV". The decimal mark follows the current culture.
   /// </summary>
   public static readonly DependencyProperty ExposureValueProperty =
    DependencyProperty.Register("ExposureValue", typeof(float), typeof(RayfinControls), new PropertyMetadata(OnExposureValueChanged));

   /// <summary>
   /// Changes to this int are stored and notified through the property system only, and this class
   /// writes no readout text for it.
   /// </summary>
   public static readonly DependencyProperty ExposureStopsProperty =
    DependencyProperty.Register("ExposureStops", typeof(int), typeof(RayfinControls));

   /// <summary>
   /// The four readings pass only a callback to PropertyMetadata, so each defaults to the type's
   /// zero. A callback runs only when the value actually changes, so a first value of 0 leaves the
   /// readout as the markup set it. This property is registered as long: the typed wrapper widens
   /// an int, but calling SetValue directly with an int throws an ArgumentException.
   /// </summary>
   public static readonly DependencyProperty ShutterSpeedProperty =
    DependencyProperty.Register("ShutterSpeed", typeof(long), typeof(RayfinControls), new PropertyMetadata(OnShutterSpeedChanged));

   public static readonly DependencyProperty ISOProperty =
    DependencyProperty.Register("ISO", typeof(int), typeof(RayfinControls), new PropertyMetadata(OnISOChanged));

   /// <summary>
   /// FocusValue and ExposureValue are float, so a double given directly to SetValue is rejected in
   /// the same way, and a caller of the wrapper must cast a double.
   /// </summary>
   public static readonly DependencyProperty FocusValueProperty =
    DependencyProperty.Register("FocusValue", typeof(float), typeof(RayfinControls), new PropertyMetadata(OnFocusValueChanged));

    /// <summary>
    /// The callbacks below write to elements that this call creates, so they depend on it having
    /// run.
    /// </summary>
    public RayfinControls()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Wrappers only call GetValue and SetValue: XAML and bindings set values through the property
    /// system and skip the wrapper, so extra logic placed in a wrapper would not always run.
    /// </summary>
    public ICommand ToggleLaserCmd
    {
        get => (ICommand)GetValue(ToggleLaserCmdProperty);
        set => SetValue(ToggleLaserCmdProperty, value);
    }

    public ICommand ExposureDownCmd
    {
        get => (ICommand)GetValue(ExposureDownCmdProperty);
        set => SetValue(ExposureDownCmdProperty, value);
    }

    public ICommand SetLampCmd
    {
        get => (ICommand)GetValue(SetLampCmdProperty);
        set => SetValue(SetLampCmdProperty, value);
    }

    public ICommand ShutterLimitUpCmd
    {
        get => (ICommand)GetValue(ShutterLimitUpCmdProperty);
        set => SetValue(ShutterLimitUpCmdProperty, value);
    }

    public ICommand SetExposureCmd
    {
        get => (ICommand)GetValue(SetExposureCmdProperty);
        set => SetValue(SetExposureCmdProperty, value);
    }

    /// <summary>
    /// The getter unboxes to int, which matches because the property system stores only values of
    /// the registered type.
    /// </summary>
    public int ISO
    {
        get => (int)GetValue(ISOProperty);
        set => SetValue(ISOProperty, value);
    }

    public ICommand ShutterLimitDownCmd
    {
        get => (ICommand)GetValue(ShutterLimitDownCmdProperty);
        set => SetValue(ShutterLimitDownCmdProperty, value);
    }

    public ICommand ExposureUpCmd
    {
        get => (ICommand)GetValue(ExposureUpCmdProperty);
        set => SetValue(ExposureUpCmdProperty, value);
    }

    public ICommand StartRDICmd
    {
        get => (ICommand)GetValue(StartRDICmdProperty);
        set => SetValue(StartRDICmdProperty, value);
    }

    public float ExposureValue
    {
        get => (float)GetValue(ExposureValueProperty);
        set => SetValue(ExposureValueProperty, value);
    }

    public ICommand ZoomOutCmd
    {
        get => (ICommand)GetValue(ZoomOutCmdProperty);
        set => SetValue(ZoomOutCmdProperty, value);
    }

    public ICommand StopRDICmd
    {
        get => (ICommand)GetValue(StopRDICmdProperty);
        set => SetValue(StopRDICmdProperty, value);
    }

    public ICommand FocusNearFasterCmd
    {
        get => (ICommand)GetValue(FocusNearFasterCmdProperty);
        set => SetValue(FocusNearFasterCmdProperty, value);
    }

    public ICommand TakeStillCmd
    {
        get => (ICommand)GetValue(TakeStillCmdProperty);
        set => SetValue(TakeStillCmdProperty, value);
    }

    public ICommand GranularZoomOutCmd
    {
        get => (ICommand)GetValue(GranularZoomOutCmdProperty);
        set => SetValue(GranularZoomOutCmdProperty, value);
    }

    public ICommand SetStrobeCmd
    {
        get => (ICommand)GetValue(SetStrobeCmdProperty);
        set => SetValue(SetStrobeCmdProperty, value);
    }

    public ICommand ResetShutterLimitCmd
    {
        get => (ICommand)GetValue(ResetShutterLimitCmdProperty);
        set => SetValue(ResetShutterLimitCmdProperty, value);
    }

    public ICommand ShutterDownCmd
    {
        get => (ICommand)GetValue(ShutterDownCmdProperty);
        set => SetValue(ShutterDownCmdProperty, value);
    }

    public ICommand GranularZoomInCmd
    {
        get => (ICommand)GetValue(GranularZoomInCmdProperty);
        set => SetValue(GranularZoomInCmdProperty, value);
    }

    public float FocusValue
    {
        get => (float)GetValue(FocusValueProperty);
        set => SetValue(FocusValueProperty, value);
    }

    public ICommand ShutterUpCmd
    {
        get => (ICommand)GetValue(ShutterUpCmdProperty);
        set => SetValue(ShutterUpCmdProperty, value);
    }

    public ICommand ExposureStopsUpCmd
    {
        get => (ICommand)GetValue(ExposureStopsUpCmdProperty);
        set => SetValue(ExposureStopsUpCmdProperty, value);
    }

    public ICommand ZoomInCmd
    {
        get => (ICommand)GetValue(ZoomInCmdProperty);
        set => SetValue(ZoomInCmdProperty, value);
    }

    public ICommand SetShutterLimitCmd
    {
        get => (ICommand)GetValue(SetShutterLimitCmdProperty);
        set => SetValue(SetShutterLimitCmdProperty, value);
    }

    public long ShutterSpeed
    {
        get => (long)GetValue(ShutterSpeedProperty);
        set => SetValue(ShutterSpeedProperty, value);
    }

    public ICommand FocusNearCmd
    {
        get => (ICommand)GetValue(FocusNearCmdProperty);
        set => SetValue(FocusNearCmdProperty, value);
    }

    public ICommand SetExposureValueCmd
    {
        get => (ICommand)GetValue(SetExposureValueCmdProperty);
        set => SetValue(SetExposureValueCmdProperty, value);
    }

    public ICommand FocusFarFasterCmd
    {
        get => (ICommand)GetValue(FocusFarFasterCmdProperty);
        set => SetValue(FocusFarFasterCmdProperty, value);
    }

    public ICommand ExposureStopsDownCmd
    {
        get => (ICommand)GetValue(ExposureStopsDownCmdProperty);
        set => SetValue(ExposureStopsDownCmdProperty, value);
    }

    public ICommand AFLimitCmd
    {
        get => (ICommand)GetValue(AFLimitCmdProperty);
        set => SetValue(AFLimitCmdProperty, value);
    }

    public ICommand ISOUpCmd
    {
        get => (ICommand)GetValue(ISOUpCmdProperty);
        set => SetValue(ISOUpCmdProperty, value);
    }

    public bool IsSynced
    {
        get => (bool)GetValue(IsSyncedProperty);
        set => SetValue(IsSyncedProperty, value);
    }

    public ICommand FocusFarCmd
    {
        get => (ICommand)GetValue(FocusFarCmdProperty);
        set => SetValue(FocusFarCmdProperty, value);
    }

    public int ExposureStops
    {
        get => (int)GetValue(ExposureStopsProperty);
        set => SetValue(ExposureStopsProperty, value);
    }

    public ICommand SetFocusCmd
    {
        get => (ICommand)GetValue(SetFocusCmdProperty);
        set => SetValue(SetFocusCmdProperty, value);
    }

    public ICommand ISODownCmd
    {
        get => (ICommand)GetValue(ISODownCmdProperty);
        set => SetValue(ISODownCmdProperty, value);
    }

   /// <summary>
   /// Each value shows in its readout as it changes.
   /// </summary>
   private static void OnExposureValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       ((RayfinControls)d).ExposureValueText.Text = $"{e.NewValue:+0.0;-0.0;0} EV";
   }

   /// <summary>
   /// The cast of d holds because every reading is registered with this owner type. The long is
   /// printed as it stands, with no unit or fraction, so 8000 shows as "Shutter 8000".
   /// </summary>
   private static void OnShutterSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       ((RayfinControls)d).ShutterSpeedText.Text = $"Shutter {e.NewValue}";
   }

   /// <summary>
   /// Printed as a plain integer: 400 gives "ISO 400".
   /// </summary>
   private static void OnISOChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       ((RayfinControls)d).ISOText.Text = $"ISO {e.NewValue}";
   }

   /// <summary>
   /// Rounded to one decimal: 4.12 shows as "Focus 4.1" and 2 shows as "Focus 2.0"; the decimal
   /// mark follows the current culture.
   /// </summary>
   private static void OnFocusValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       ((RayfinControls)d).FocusValueText.Text = $"Focus {e.NewValue:0.0}";
   }
}
