using System.IO;
using System.Net;
using System.Net.Http;
using DravaFen;
using DravaFen.Services;
using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Features.MAPI;

/// <summary>
/// The client of the management API (MAPI). The management server tells where each named reception
/// (the status listener, the AAPI, the control API, the client hub, the Edge server) is reached, and
/// which commands it drives for this client.
/// </summary>
public class MAPIService
{
    private static readonly HttpClient Http = new();
    private readonly Uri address;
    private readonly StreamClientInfo clientInfo;

    /// <summary>
    /// The management server named by DravaFenInfo's Edge service settings.
    /// </summary>
    public MAPIService()
        : this(SKUService.UseLocalAPI, DravaFenInfo.EdgeServiceProtocol + DravaFenInfo.EdgeServiceUri, DravaFenInfo.EdgeServicePort, new StreamClientInfo() { ClientName = Environment.MachineName })
    {
    }

    /// <param name="useLocalAPI">True sends the calls to the API on this machine instead of the server.</param>
    /// <param name="service">Protocol and host of the management server, such as "https://host".</param>
    public MAPIService(bool useLocalAPI, string service, int port, StreamClientInfo clientInfo)
    {
        this.address = new Uri($"{(useLocalAPI ? "http://localhost" : service)}:{port}/");
        this.clientInfo = clientInfo;
    }

    /// <summary>
    /// Where the named reception is reached; throws when the server does not know it.
    /// </summary>
    public Uri GetReceptionUri(string reception) => new Uri(Get($"receptions/{reception}"));

    /// <summary>
    /// Where the named reception is reached; null when the server does not know it.
    /// </summary>
    public Uri GetReceptionEndpoint(string reception) => Get($"receptions/{reception}", true) is { } uri ? new Uri(uri) : null;

    public string GetEdgeUrl() => GetReceptionUri("Edge").ToString();

    /// <summary>
    /// Whether the server drives the command (one of <see cref="MAPIMessages.Commands"/>) for this client.
    /// </summary>
    public bool HasDrive(int command) => Get($"clients/{clientInfo.ClientName}/drives/{command}", true) is not null;

    private string Get(string path, bool absentIsNull = false)
    {
        using HttpResponseMessage response = Http.Send(new HttpRequestMessage(HttpMethod.Get, new Uri(address, path)));
        if (absentIsNull && response.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }

        response.EnsureSuccessStatusCode();
        return new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
    }
}
