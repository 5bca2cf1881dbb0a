namespace SymeBex.DVR.Models;

public interface IEncoder
{
}
