namespace SoldeNia.Standard.Models;

public class ValidationResult
{
}
