namespace SymeBex.FenreRia.Models;

public class FenreRiaSource
{
}
