namespace SoldeNia.Core.Features.Client;

public class Profile
{
}
