namespace SymeBex.FenreRia.Services;

public class InputMonitorService
{
    public event EventHandler<SymeBex.FenreRia.Interfaces.IPreviewInputVM> SelectedInputTypeChanged;
}
