/*
 * Serves newline-delimited text over TCP. The constructor starts listening and launches an accept
 * loop, which starts one reader task for each client. Each client's writer is kept in a concurrent
 * dictionary, so SendAsync can broadcast while reader tasks add and remove entries. A client is
 * dropped (removed and disposed) when its stream ends or a read or write throws an I/O or disposed
 * error. Dispose stops the listener, which ends the accept loop, and drops every client.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Serialization;
using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Features.Nexus;

/// <summary>
/// A TCP server of text lines: raises each line a client sends, answers it when Answer is set, and
/// sends each line it is given to every client.
/// </summary>
public class NexusTCPServer : ICommunicator
{
    private readonly TcpListener listener;
    private readonly ConcurrentDictionary<TcpClient, StreamWriter> clients = new();

    /// <summary>
    /// Listens at once on the address ("" for every address of this machine) and port (0 takes a
    /// free one, which Port then gives).
    /// </summary>
    [JsonConstructor]
    public NexusTCPServer(string address, int port)
    {
        listener = new TcpListener(string.IsNullOrEmpty(address) ? IPAddress.Any : IPAddress.Parse(address), port);
        listener.Start();
        Address = address;
        // Read back from the bound endpoint, so a requested port of 0 gives the port the system
        // chose.
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // Not awaited: accepting runs in the background until the listener stops.
        _ = AcceptAsync();
    }

    public event EventHandler<string> DataReceived;

    public string Address { get; }

    public int Port { get; }

    [JsonIgnore]
    public Func<string, string> Answer { get; set; }

    public async Task SendAsync(CommunicationData data)
    {
        // Enumerating a ConcurrentDictionary tolerates removals during the loop, so Drop can run
        // inside it.
        foreach (var client in clients)
        {
            try
            {
                await client.Value.WriteLineAsync(data.Data);
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException)
            {
                // Only the failing client is dropped; the remaining clients still get the line.
                Drop(client.Key);
            }
        }
    }

    public void StopServer() => Dispose();

    public void Dispose()
    {
        listener.Stop();
        foreach (TcpClient client in clients.Keys)
        {
            Drop(client);
        }
    }

    public override string ToString() => $"TCP {Port}";

    private async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception e) when (e is SocketException or ObjectDisposedException)
            {
                // Stopping the listener makes the pending accept throw, which ends the loop here.
                return;
            }
            _ = ServeAsync(client);
        }
    }

    private async Task ServeAsync(TcpClient client)
    {
        var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
        // Registered before reading starts, so broadcasts reach the client as soon as it connects.
        clients[client] = writer;
        try
        {
            using var reader = new StreamReader(client.GetStream());
            // ReadLineAsync gives null once the client closes its end, which ends the loop.
            while (await reader.ReadLineAsync() is { } line)
            {
                SubCUDPListener.Raise(DataReceived, this, line);
                if (Answer is not null)
                {
                    // The answer goes only to the client that sent the line.
                    await writer.WriteLineAsync(Answer(line));
                }
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException)
        {
        }
        Drop(client);
    }

    private void Drop(TcpClient client)
    {
        // TryRemove tolerates a client that was already removed, so dropping one client from both
        // SendAsync and ServeAsync does not fail here.
        clients.TryRemove(client, out _);
        client.Dispose();
    }
}
