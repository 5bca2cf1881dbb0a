namespace SoldeNia.Standard.Models;

public class ActivationResult
{
}
