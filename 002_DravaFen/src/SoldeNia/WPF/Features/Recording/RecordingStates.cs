namespace SoldeNia.WPF.Features.Recording;

public enum RecordingStates
{
    Stopped,
    Recording,
}
