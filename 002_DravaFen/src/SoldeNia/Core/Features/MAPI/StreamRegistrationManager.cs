using System.Net.Http;
using System.Net.Http.Json;
using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Features.MAPI;

/// <summary>
/// Registers this client's status with the management server's status listener and reports the
/// registration the server then holds.
/// </summary>
public class StreamRegistrationManager
{
    private static readonly HttpClient Http = new();

    public event EventHandler<ClientRegistrationVM> OnStatusReceived;

    public async Task ConnectAndRegisterAsync(string host, int port, StreamClientInfo info)
    {
        using HttpResponseMessage response = await Http.PutAsJsonAsync($"http://{host}:{port}/clients/{info.ClientName}", info);
        response.EnsureSuccessStatusCode();
        OnStatusReceived?.Invoke(this, new ClientRegistrationVM(await response.Content.ReadFromJsonAsync<StreamClientInfo>()));
    }
}
