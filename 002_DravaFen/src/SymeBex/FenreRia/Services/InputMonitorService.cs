namespace SymeBex.FenreRia.Services;

public class InputMonitorService
{
}
