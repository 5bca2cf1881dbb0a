// The HTTP listening that the server stand-ins of stubs/ share: an HttpListener on a free port of
// 127.0.0.1 that hands each request to the stand-in and sends back its answer.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Stubs.Http;

public abstract class HttpStandIn : IDisposable
{
    private readonly HttpListener listener;

    protected HttpStandIn()
    {
        listener = Listen(out string address);
        Address = address;
        _ = ServeAsync();
    }

    public string Address { get; }

    /// <summary>
    /// A listener started on a free port of 127.0.0.1, and its address; where another socket takes the port
    /// between the look and the start, the next free one is taken.
    /// </summary>
    public static HttpListener Listen(out string address)
    {
        while (true)
        {
            TcpListener probe = new(IPAddress.Loopback, 0);
            probe.Start();
            address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            HttpListener listener = new();
            listener.Prefixes.Add(address);
            try
            {
                listener.Start();
                return listener;
            }
            catch (HttpListenerException)
            {
            }
        }
    }

    public void Dispose() => listener.Close();

    /// <summary>
    /// The status and JSON body that answer a request to the path (without its slashes).
    /// </summary>
    protected abstract (int Status, string Body) Answer(HttpListenerRequest request, string path, string body);

    /// <summary>
    /// The answer as bytes: Answer's text, unless the stand-in sends bytes of its own.
    /// </summary>
    protected virtual (int Status, byte[] Body) AnswerBytes(HttpListenerRequest request, string path, string body)
    {
        (int status, string answer) = Answer(request, path, body);
        return (status, Encoding.UTF8.GetBytes(answer));
    }

    private async Task ServeAsync()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
                return;
            }
            string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            (int status, byte[] bytes) = AnswerBytes(context.Request, context.Request.Url.AbsolutePath.Trim('/'), body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }
}
