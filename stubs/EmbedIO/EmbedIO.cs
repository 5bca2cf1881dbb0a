// Stand-in for the EmbedIO web server library (EmbedIO, EmbedIO.Routing, EmbedIO.WebApi), which no registry serves.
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
}

namespace EmbedIO.Routing
{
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
    }
}

namespace EmbedIO.WebApi
{
    public abstract class WebApiController
    {
    }
}
