namespace SymeBex.DVR.ViewModels;

public class BlackboxService
{
}
