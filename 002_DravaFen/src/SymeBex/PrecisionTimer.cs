namespace SymeBex;

public class PrecisionTimer
{
}
