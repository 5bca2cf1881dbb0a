using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DravaFen.Features.Stills;

namespace DravaFen.Features.Rayfin;

public partial class RayfinControls : UserControl
{
   /// <summary>
   /// Command properties are registered without metadata, so each defaults to null until the host
   /// binds a command to it.
   /// </summary>
   public static readonly DependencyProperty ExposureDownCmdProperty =
    DependencyProperty.Register("ExposureDownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ExposureUpCmdProperty =
    DependencyProperty.Register("ExposureUpCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ExposureStopsDownCmdProperty =
    DependencyProperty.Register("ExposureStopsDownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ExposureStopsUpCmdProperty =
    DependencyProperty.Register("ExposureStopsUpCmd", typeof(ICommand), typeof(RayfinControls));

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

   public static readonly DependencyProperty ISODownCmdProperty =
    DependencyProperty.Register("ISODownCmd", typeof(ICommand), typeof(RayfinControls));

   public static readonly DependencyProperty ISOUpCmdProperty =
    DependencyProperty.Register("ISOUpCmd", typeof(ICommand), typeof(RayfinControls));

   /// <summary>
   /// IsSynced defaults to false.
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
    /// Series and still commands come from the host, so one control layout can serve either one
    /// camera or many.
    /// </summary>
    public static readonly DependencyProperty StartRDICmdProperty =
        DependencyProperty.Register("StartRDICmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty StopRDICmdProperty =
        DependencyProperty.Register("StopRDICmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty TakeStillCmdProperty =
        DependencyProperty.Register("TakeStillCmd", typeof(ICommand), typeof(RayfinControls));

    /// <summary>
    /// SetLampCmd, ToggleLaserCmd and SetStrobeCmd take their argument from the CommandParameter
    /// the view passes.
    /// </summary>
    public static readonly DependencyProperty SetLampCmdProperty =
        DependencyProperty.Register("SetLampCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty ToggleLaserCmdProperty =
        DependencyProperty.Register("ToggleLaserCmd", typeof(ICommand), typeof(RayfinControls));

    public static readonly DependencyProperty SetStrobeCmdProperty =
        DependencyProperty.Register("SetStrobeCmd", typeof(ICommand), typeof(RayfinControls));

    /// <summary>
    /// ZoomIn and ZoomOut step coarsely; the Granular pair below gives finer steps.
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
   /// The value properties carry change callbacks, so every new value, whether bound or set, runs
   /// that callback. The property type must match exactly: setting a double here where a float is
   /// expected throws at runtime.
   /// </summary>
   public static readonly DependencyProperty ExposureValueProperty =
    DependencyProperty.Register("ExposureValue", typeof(float), typeof(RayfinControls), new PropertyMetadata(OnExposureValueChanged));

   /// <summary>
   /// ExposureStops has no callback and defaults to 0.
   /// </summary>
   public static readonly DependencyProperty ExposureStopsProperty =
    DependencyProperty.Register("ExposureStops", typeof(int), typeof(RayfinControls));

   /// <summary>
   /// ShutterSpeed is a long and ISO an int; values set through SetValue must use these exact
   /// types.
   /// </summary>
   public static readonly DependencyProperty ShutterSpeedProperty =
    DependencyProperty.Register("ShutterSpeed", typeof(long), typeof(RayfinControls), new PropertyMetadata(OnShutterSpeedChanged));

   public static readonly DependencyProperty ISOProperty =
    DependencyProperty.Register("ISO", typeof(int), typeof(RayfinControls), new PropertyMetadata(OnISOChanged));

   /// <summary>
   /// FocusValue is a float, so a double value needs a cast before it is set.
   /// </summary>
   public static readonly DependencyProperty FocusValueProperty =
    DependencyProperty.Register("FocusValue", typeof(float), typeof(RayfinControls), new PropertyMetadata(OnFocusValueChanged));

    public RayfinControls()
    {
        // Loads the XAML layout; the dependency properties are already registered in the static
        // fields above.
        InitializeComponent();
    }

    public ICommand ToggleLaserCmd { get; set; }

    public ICommand ExposureDownCmd { get; set; }

    public ICommand SetLampCmd { get; set; }

    public ICommand ShutterLimitUpCmd { get; set; }

    public ICommand SetExposureCmd { get; set; }

    public int ISO { get; set; }

    public ICommand ShutterLimitDownCmd { get; set; }

    public ICommand ExposureUpCmd { get; set; }

    public ICommand StartRDICmd { get; set; }

    public float ExposureValue { get; set; }

    public ICommand ZoomOutCmd { get; set; }

    public ICommand StopRDICmd { get; set; }

    public ICommand FocusNearFasterCmd { get; set; }

    public ICommand TakeStillCmd { get; set; }

    public ICommand GranularZoomOutCmd { get; set; }

    public ICommand SetStrobeCmd { get; set; }

    public ICommand ResetShutterLimitCmd { get; set; }

    public ICommand ShutterDownCmd { get; set; }

    public ICommand GranularZoomInCmd { get; set; }

    public float FocusValue { get; set; }

    public ICommand ShutterUpCmd { get; set; }

    public ICommand ExposureStopsUpCmd { get; set; }

    public ICommand ZoomInCmd { get; set; }

    public ICommand SetShutterLimitCmd { get; set; }

    public long ShutterSpeed { get; set; }

    public ICommand FocusNearCmd { get; set; }

    public ICommand SetExposureValueCmd { get; set; }

    public ICommand FocusFarFasterCmd { get; set; }

    public ICommand ExposureStopsDownCmd { get; set; }

    public ICommand AFLimitCmd { get; set; }

    public ICommand ISOUpCmd { get; set; }

    public bool IsSynced { get; set; }

    public ICommand FocusFarCmd { get; set; }

    public int ExposureStops { get; set; }

    public ICommand SetFocusCmd { get; set; }

    public ICommand ISODownCmd { get; set; }

   private static void OnExposureValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       throw new NotImplementedException("gap: issue 18");
   }

   private static void OnShutterSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       throw new NotImplementedException("gap: issue 18");
   }

   private static void OnISOChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       throw new NotImplementedException("gap: issue 18");
   }

   private static void OnFocusValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
   {
       throw new NotImplementedException("gap: issue 18");
   }
}
