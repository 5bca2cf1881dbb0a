using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Features.MAPI;

/// <summary>
/// This client's registration as the management server holds it.
/// </summary>
public class ClientRegistrationVM
{
    public ClientRegistrationVM(StreamClientInfo client)
    {
        Client = client;
    }

    public StreamClientInfo Client { get; }
}
