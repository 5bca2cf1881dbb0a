namespace SoldeNia.Standard.Models;

public class Presentation
{
}
