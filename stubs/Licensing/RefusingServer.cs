// Stands in for the licence server, the activation server and the validation server, which can't be had
// here. Whatever it is sent, it refuses: it answers 403 with the address it saw the caller at and the
// status "refused".
using System.Net;
using System.Text.Json;
using Stubs.Http;

namespace Stubs.Licensing;

public class RefusingServer : HttpStandIn
{
    protected override (int Status, string Body) Answer(HttpListenerRequest request, string path, string body)
    {
        return (403, JsonSerializer.Serialize(new { address = request.RemoteEndPoint.Address.ToString(), status = "refused" }));
    }
}
