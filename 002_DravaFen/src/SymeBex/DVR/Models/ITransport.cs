namespace SymeBex.DVR.Models;

public interface ITransport
{
}
