namespace SoldeNia.Standard.Models;

public class StreamCheck
{
}
