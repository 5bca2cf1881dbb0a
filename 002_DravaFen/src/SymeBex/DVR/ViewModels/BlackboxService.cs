namespace SymeBex.DVR.ViewModels;

/// <summary>
/// The blackbox: what happens to the recording is reported through it, for the blackbox log.
/// </summary>
public class BlackboxService
{
    public event EventHandler<string> Reported;

    public void Report(string message) => Reported?.Invoke(this, message);
}
