using System.Net.Http;
using System.Net.Http.Json;
using CodeMeter;
using DravaFen.Services;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Shared.TimeSource;

namespace SoldeNia.WPF.Infrastructure.Licensing;

/// <summary>
/// Holds what the licence grants: a valid launch code, a number of channels and Edge streaming.
/// They are granted by the licence server's answer, or by a CodeMeter dongle holding one of the
/// edition's product codes; an expired grant is dropped by the server's clock, not this machine's.
/// </summary>
public class LicenseService
{
    private static readonly HttpClient Http = new();
    private readonly Uri server;
    private readonly object sync = new();
    private readonly List<Timer> timers = new();

    public LicenseService(Uri server)
    {
        this.server = server;
    }

    /// <summary>
    /// Raised when the grants change.
    /// </summary>
    public event EventHandler LicenseChanged;

    public bool IsValidLaunchCode { get; private set; }

    public int NumberOfChannels { get; private set; }

    public bool AllowEdgeStreaming { get; private set; }

    /// <summary>
    /// The licence server's last word on this client: the address it saw the client at, then its
    /// status ("127.0.0.1 refused"). Empty until the server answers.
    /// </summary>
    public string IDPValidation { get; private set; } = "";

    public void ApplicationCallsServer() => Ask("call");

    public void TriggerTimeCheck() => Ask("time");

    public void TriggerFunctionalityCheck() => Ask("functionality");

    /// <summary>
    /// Asks the licence server again and calls back with whether the licence holds.
    /// </summary>
    public void DispatchValidation(EventHandler<ValidationResult> callback)
    {
        Ask("validation");
        callback(this, new ValidationResult { IsValid = IsValidLaunchCode, StatusMessage = IDPValidation });
    }

    /// <summary>
    /// Asks the licence server for this client's state every interval until the server is closed.
    /// </summary>
    public void StartStatePolling(int interval) => StartAsking("state", TimeSpan.FromMilliseconds(interval));

    /// <summary>
    /// Asks the licence server once a minute whether the Nexus time source's functionality is still
    /// granted; its answer sets the grants as any other does.
    /// </summary>
    public void StartNexusSuccessOrFailureTimers(ITimeSourceService nexusTimeSource) => StartAsking("nexus", TimeSpan.FromMinutes(1));

    public void CloseServer()
    {
        lock (sync)
        {
            timers.ForEach(t => t.Dispose());
            timers.Clear();
        }
    }

    private void StartAsking(string path, TimeSpan interval)
    {
        lock (sync)
        {
            timers.Add(new Timer(_ => Ask(path), null, interval, interval));
        }
    }

    private void Ask(string path)
    {
        Answer answer;
        bool accepted = false;
        DateTimeOffset? serverTime = null;
        try
        {
            using HttpResponseMessage response = Http.PostAsJsonAsync(new Uri(server, path), new { Client = Environment.MachineName }).GetAwaiter().GetResult();
            accepted = response.IsSuccessStatusCode;
            serverTime = response.Headers.Date;
            answer = response.Content.ReadFromJsonAsync<Answer>().GetAwaiter().GetResult();
            IDPValidation = $"{answer.Address} {answer.Status}";
        }
        catch (Exception e) when (e is HttpRequestException or System.Text.Json.JsonException or TaskCanceledException)
        {
            answer = new Answer("", e.Message);
        }

        bool granted = accepted && answer.Expires > serverTime;
        bool dongle = SKUService.UseCodeMeter && SKUService.CodemeterProductCode.Intersect(CmContainer.ProductCodes()).Any();
        IsValidLaunchCode = granted || dongle;
        NumberOfChannels = granted ? answer.Channels : dongle ? SKUService.NumberOfInputs : 0;
        AllowEdgeStreaming = granted && answer.Edge;
        LicenseChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The licence server's answer: the address it saw the client at, its status and, when it grants
    /// the licence, the channels, Edge streaming and the end of the grant.
    /// </summary>
    private record Answer(string Address, string Status, int Channels = 0, bool Edge = false, DateTimeOffset? Expires = null);
}
