namespace SoldeNia.Core.Models;

public class ServerId
{
}
