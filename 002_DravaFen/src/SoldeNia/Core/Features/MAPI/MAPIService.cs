namespace SoldeNia.Core.Features.MAPI;

public class MAPIService
{
}
