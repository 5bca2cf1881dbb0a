namespace SymeBex.Interfaces;

public interface IRecordingTimer
{
}
