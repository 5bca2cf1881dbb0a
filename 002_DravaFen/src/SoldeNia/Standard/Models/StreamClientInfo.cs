namespace SoldeNia.Standard.Models;

public class StreamClientInfo
{
}
