namespace SymeBex.FenreRia.Services;

public class InputMonitorService
{
    public event EventHandler<SymeBex.FenreRia.Interfaces.IPreviewInputVM> SelectedInputTypeChanged;

    /// <summary>
    /// The channel shows the input given now (the one that started last).
    /// </summary>
    public void SelectInput(SymeBex.FenreRia.Interfaces.IPreviewInputVM input) => SelectedInputTypeChanged?.Invoke(this, input);
}
