// Stands in for the organisation's identity provider (the Azure AD tenant that MSAL signs users in
// to) and for the Microsoft Graph "me" endpoint. MSAL reaches an authority only over HTTPS, so it
// serves HTTPS on 127.0.0.1 with a certificate it makes at start; whoever uses it trusts that
// certificate. It signs nobody in until SignIn(user) names the user who would complete a sign-in
// on the device-code page; from then on each device-code sign-in is granted tokens for that user.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Stubs.IdentityProvider;

public class IdentityProvider : IDisposable
{
    private readonly TcpListener listener = new(IPAddress.Loopback, 0);
    private readonly ConcurrentDictionary<string, string> userOfToken = new();
    private readonly CancellationTokenSource stop = new();
    private readonly string tenantId = Guid.NewGuid().ToString();
    private string user;

    public IdentityProvider()
    {
        using ECDsa key = ECDsa.Create();
        // A subject of its own: beside a trusted certificate of the same subject (another test run's), TLS fails.
        CertificateRequest request = new($"CN=127.0.0.1, OU={Guid.NewGuid():N}", key, HashAlgorithmName.SHA256);
        SubjectAlternativeNameBuilder names = new();
        names.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(names.Build());
        using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        Certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
        listener.Start();
        _ = AcceptAsync();
    }

    public string Address => $"https://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";

    /// <summary>
    /// The certificate it serves HTTPS with; a client must trust it.
    /// </summary>
    public X509Certificate2 Certificate { get; }

    /// <summary>
    /// Names the user who completes the device-code sign-ins from now on.
    /// </summary>
    public void SignIn(string userName) => user = userName;

    public void Dispose()
    {
        stop.Cancel();
        listener.Stop();
    }

    private async Task AcceptAsync()
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync(stop.Token);
            }
            catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException or SocketException)
            {
                return;
            }
            _ = ServeAsync(client);
        }
    }

    private async Task ServeAsync(TcpClient client)
    {
        using (client)
        using (SslStream stream = new(client.GetStream()))
        {
            try
            {
                await stream.AuthenticateAsServerAsync(Certificate);
                StreamReader reader = new(stream, Encoding.ASCII);
                string[] line = (await reader.ReadLineAsync()).Split(' ');
                Dictionary<string, string> headers = new(StringComparer.OrdinalIgnoreCase);
                for (string header = await reader.ReadLineAsync(); !string.IsNullOrEmpty(header); header = await reader.ReadLineAsync())
                {
                    headers[header[..header.IndexOf(':')]] = header[(header.IndexOf(':') + 1)..].Trim();
                }
                char[] body = new char[headers.TryGetValue("Content-Length", out string length) ? int.Parse(length) : 0];
                if (body.Length > 0)
                {
                    await reader.ReadBlockAsync(body);
                }
                (int status, object answer) = Answer(line[0], line[1].Split('?')[0], HttpUtility.ParseQueryString(new string(body)), headers.GetValueOrDefault("Authorization"));
                byte[] json = JsonSerializer.SerializeToUtf8Bytes(answer);
                await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(HttpStatusCode)status}\r\nContent-Type: application/json\r\nContent-Length: {json.Length}\r\nConnection: close\r\n\r\n"));
                await stream.WriteAsync(json);
            }
            catch (Exception e) when (e is IOException or System.Security.Authentication.AuthenticationException or NullReferenceException)
            {
            }
        }
    }

    private (int, object) Answer(string method, string path, System.Collections.Specialized.NameValueCollection form, string authorization)
    {
        if (path.EndsWith("/oauth2/v2.0/devicecode"))
        {
            // The user code doubles as the device code here, whereas Azure AD issues a long opaque
            // device code distinct from the short code the user types.
            string code = Guid.NewGuid().ToString("N")[..8];
            return (200, new Dictionary<string, object>
            {
                ["user_code"] = code,
                ["device_code"] = code,
                ["verification_uri"] = Address + "device",
                ["expires_in"] = 60,
                ["interval"] = 1,
                ["message"] = $"To sign in, open {Address}device and enter the code {code}.",
            });
        }
        if (path.EndsWith("/oauth2/v2.0/token"))
        {
            // Any device-code grant gets tokens for the user named by SignIn, whatever device_code
            // it carries. Azure AD answers authorization_pending until the user finishes on the
            // verification page. This stub instead answers authorization_declined at once when
            // nobody is named, which ends the client's polling.
            string signedIn = form["grant_type"] == "refresh_token" ? userOfToken.GetValueOrDefault(form["refresh_token"] ?? "") : user;
            if (signedIn is null)
            {
                return (400, new Dictionary<string, object> { ["error"] = "authorization_declined", ["error_description"] = "Nobody signed in." });
            }
            return (200, Tokens(signedIn, form["client_id"], form["scope"]));
        }
        if (method == "GET" && path.EndsWith("/me") && userOfToken.TryGetValue(authorization?.Replace("Bearer ", "") ?? "", out string me))
        {
            return (200, new Dictionary<string, object> { ["id"] = Id(me), ["displayName"] = me, ["userPrincipalName"] = me });
        }
        return (404, new Dictionary<string, object> { ["error"] = "not_found" });
    }

    private Dictionary<string, object> Tokens(string signedIn, string clientId, string scope)
    {
        string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
        userOfToken[access] = signedIn;
        userOfToken[refresh] = signedIn;
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The ID token carries alg none and an empty signature part, unlike Azure AD, which signs
        // its ID tokens, so nothing here can be checked against signing keys.
        string idToken = string.Join('.', Base64Url(new { alg = "none", typ = "JWT" }), Base64Url(new
        {
            aud = clientId,
            iss = $"{Address}{tenantId}/v2.0",
            oid = Id(signedIn),
            sub = Id(signedIn),
            tid = tenantId,
            name = signedIn,
            preferred_username = signedIn,
            iat = now,
            nbf = now,
            exp = now + 3600,
        }), "");
        return new Dictionary<string, object>
        {
            ["token_type"] = "Bearer",
            ["scope"] = scope,
            ["expires_in"] = 3600,
            ["access_token"] = access,
            ["refresh_token"] = refresh,
            ["id_token"] = idToken,
            ["client_info"] = Base64Url(new { uid = Id(signedIn), utid = tenantId }),
        };
    }

    private static string Id(string name) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name))).ToString();

    private static string Base64Url(object value) => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
