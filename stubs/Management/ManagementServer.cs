// Stands in for the management server (MAPI) and its status listener, which can't be had here. It keeps
// what it is sent: a PUT or POST stores the body under its path and answers it back; a GET answers what
// is stored under its path, or 404. So it tells where a reception is once the reception's address has
// been put under "receptions/<name>", and hands a client's registration back as its status.
using System.Collections.Concurrent;
using System.Net;
using Stubs.Http;

namespace Stubs.Management;

public class ManagementServer : HttpStandIn
{
    private readonly ConcurrentDictionary<string, string> kept = new();

    /// <summary>
    /// Keeps the value under the path, as a PUT to it would.
    /// </summary>
    public void Put(string path, string value) => kept[path] = value;

    protected override (int Status, string Body) Answer(HttpListenerRequest request, string path, string body)
    {
        if (request.HttpMethod is "PUT" or "POST")
        {
            kept[path] = body;
        }
        return kept.TryGetValue(path, out string value) ? (200, value) : (404, "");
    }
}
