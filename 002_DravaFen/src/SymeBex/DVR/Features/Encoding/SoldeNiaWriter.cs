namespace SymeBex.DVR.Features.Encoding;

public class SoldeNiaWriter
{
}
