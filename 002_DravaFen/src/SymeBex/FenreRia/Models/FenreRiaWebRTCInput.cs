namespace SymeBex.FenreRia.Models;

public class FenreRiaWebRTCInput
{
}
