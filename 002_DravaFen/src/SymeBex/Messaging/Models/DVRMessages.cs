namespace SymeBex.Messaging.Models;

/// <summary>
/// Sent when an output's report file name pattern changes.
/// </summary>
public class DVRReportNamePatternChanged
{
    public string OutputIdWithName { get; set; }

    public string Pattern { get; set; }
}

/// <summary>
/// Sent when the DVR overlay filter gets another name.
/// </summary>
public class DVRFilterNameChanged
{
    public string FilterName { get; set; }
}

/// <summary>
/// Sent to take a frame grab, a grid picture, or to open the capture wizard.
/// </summary>
public class DVRWizardOpened
{
    public enum WizardLaunchType { Wizard, FrameGrabber, GridFramegrabber }

    public WizardLaunchType LaunchType { get; set; }
}

/// <summary>
/// Sent when the capture wizard closes.
/// </summary>
public class DVRWizardClosed
{
}

/// <summary>
/// Sent to show an on-screen display overlay; with a provided value or a backup message it is also
/// logged.
/// </summary>
public class OSDTriggerMessage
{
    public object OverlayTrigger { get; set; }

    public string OverlayName { get; set; }

    public string Message { get; set; }

    public string BackupMessage { get; set; }

    public string ProvidedValue { get; set; }

    public string Type { get; set; }
}

/// <summary>
/// Sent to show the live graphic overlay: 0 hides it, 1 shows a coordinate or detection graphic, 2
/// the selected field's value.
/// </summary>
public class SoldeNiaGraphicOverlayMessage
{
    public int SelectionID { get; set; }
}
