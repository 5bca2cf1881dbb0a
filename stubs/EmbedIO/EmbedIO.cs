// Stand-in for the EmbedIO web server library (EmbedIO, EmbedIO.Routing, EmbedIO.WebApi), which no registry serves.
// It holds what the program calls; .NET's HttpListener does the HTTP work.
using System.Net;
using System.Reflection;
using System.Text.Json;
using EmbedIO.Routing;
using EmbedIO.WebApi;

namespace EmbedIO
{
    public enum HttpVerbs
    {
        Any,
        Delete,
        Get,
        Head,
        Options,
        Patch,
        Post,
        Put,
    }

    /// <summary>
    /// Thrown by a handler: the client gets its status code and message.
    /// </summary>
    public class HttpException : Exception
    {
        public HttpException(HttpStatusCode statusCode, string message = null)
            : base(message ?? statusCode.ToString())
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }

        public static HttpException NotFound(string message = null) => new(HttpStatusCode.NotFound, message);

        public static HttpException BadRequest(string message = null) => new(HttpStatusCode.BadRequest, message);
    }

    public static class HttpContextExtensions
    {
        internal static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

        /// <summary>
        /// The request's body read as JSON; a body that isn't T answers 400.
        /// </summary>
        public static async Task<T> GetRequestDataAsync<T>(this HttpListenerContext context)
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(context.Request.InputStream, Json);
            }
            catch (JsonException e)
            {
                throw HttpException.BadRequest(e.Message);
            }
        }
    }

    /// <summary>
    /// Serves its modules at the URL prefix it was made with, from RunAsync until the token is cancelled.
    /// A request that no module's route takes answers 404.
    /// </summary>
    public class WebServer
    {
        private readonly HttpListener listener = new();
        private readonly List<WebApiModule> modules = new();

        public WebServer(string urlPrefix)
        {
            listener.Prefixes.Add(urlPrefix);
        }

        public WebServer WithWebApi(string baseRoute, Action<WebApiModule> configure)
        {
            WebApiModule module = new(baseRoute);
            configure(module);
            modules.Add(module);
            return this;
        }

        /// <summary>
        /// Listens at once, before the first await, so requests are taken as soon as it returns.
        /// </summary>
        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            listener.Start();
            using CancellationTokenRegistration stop = cancellationToken.Register(listener.Close);
            while (!cancellationToken.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                _ = Task.Run(() => HandleAsync(context));
            }
        }

        private async Task HandleAsync(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                object result = null;
                bool handled = false;
                foreach (WebApiModule module in modules)
                {
                    (handled, result) = await module.TryHandleAsync(context);
                    if (handled) break;
                }

                if (!handled) throw HttpException.NotFound();
                if (result is null)
                {
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                }
                else
                {
                    await WriteAsync(response, "application/json", JsonSerializer.SerializeToUtf8Bytes(result, result.GetType(), HttpContextExtensions.Json));
                }
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException { InnerException: not null } ? e.InnerException : e;
                response.StatusCode = (int)(error is HttpException http ? http.StatusCode : HttpStatusCode.InternalServerError);
                await WriteAsync(response, "text/plain", System.Text.Encoding.UTF8.GetBytes(error.Message));
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// The answer carries its length, so a kept-alive connection reads no stray chunk.
        /// </summary>
        private static async Task WriteAsync(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            await response.OutputStream.WriteAsync(body);
        }
    }
}

namespace EmbedIO.Routing
{
    /// <summary>
    /// A handler's verb and path under its module's base route; a segment in braces is handed to the
    /// parameter of that name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RouteAttribute : Attribute
    {
        public RouteAttribute(HttpVerbs verb, string route)
        {
            Verb = verb;
            Route = route;
        }

        public HttpVerbs Verb { get; }

        public string Route { get; }

        /// <summary>
        /// The parameters' values when the path's segments fit the route, else null.
        /// </summary>
        internal Dictionary<string, string> Match(string httpMethod, string[] segments)
        {
            string[] routeSegments = Route.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (Verb != HttpVerbs.Any && !Verb.ToString().Equals(httpMethod, StringComparison.OrdinalIgnoreCase)) return null;
            if (routeSegments.Length != segments.Length) return null;

            Dictionary<string, string> values = new();
            for (int i = 0; i < segments.Length; i++)
            {
                if (routeSegments[i].StartsWith('{') && routeSegments[i].EndsWith('}'))
                {
                    values[routeSegments[i][1..^1]] = Uri.UnescapeDataString(segments[i]);
                }
                else if (!routeSegments[i].Equals(segments[i], StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }

            return values;
        }
    }
}

namespace EmbedIO.WebApi
{
    /// <summary>
    /// A controller is made for each request it takes, and sees that request as its HttpContext.
    /// </summary>
    public abstract class WebApiController
    {
        public HttpListenerContext HttpContext { get; internal set; }
    }

    /// <summary>
    /// Hands each request under its base route to the controller method whose route fits it.
    /// </summary>
    public class WebApiModule
    {
        private readonly string baseRoute;
        private readonly List<(RouteAttribute Route, MethodInfo Method, Func<WebApiController> Factory)> routes = new();

        public WebApiModule(string baseRoute)
        {
            this.baseRoute = baseRoute.TrimEnd('/');
        }

        public WebApiModule WithController<TController>(Func<TController> factory)
            where TController : WebApiController
        {
            foreach (MethodInfo method in typeof(TController).GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                foreach (RouteAttribute route in method.GetCustomAttributes<RouteAttribute>())
                {
                    routes.Add((route, method, factory));
                }
            }

            return this;
        }

        /// <summary>
        /// Whether a route took the request, and the handler's result (a task's result once awaited).
        /// </summary>
        internal async Task<(bool, object)> TryHandleAsync(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (!path.StartsWith(baseRoute + "/", StringComparison.OrdinalIgnoreCase)) return (false, null);
            string[] segments = path[baseRoute.Length..].Split('/', StringSplitOptions.RemoveEmptyEntries);

            foreach ((RouteAttribute route, MethodInfo method, Func<WebApiController> factory) in routes)
            {
                Dictionary<string, string> values = route.Match(context.Request.HttpMethod, segments);
                if (values is null) continue;

                object[] arguments = method.GetParameters().Select(p => Convert(values, p)).ToArray();
                WebApiController controller = factory();
                controller.HttpContext = context;
                object result = method.Invoke(controller, arguments);
                if (result is Task task)
                {
                    await task;
                    result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
                }

                return (true, result);
            }

            return (false, null);
        }

        private static object Convert(Dictionary<string, string> values, ParameterInfo parameter)
        {
            try
            {
                return System.Convert.ChangeType(values[parameter.Name], parameter.ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException)
            {
                throw HttpException.BadRequest($"{parameter.Name}: {e.Message}");
            }
        }
    }
}
