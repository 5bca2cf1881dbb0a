using System.Collections.Generic;
using System.Reflection;
using EmbedIO;
using EmbedIO.WebApi;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Web API controller over the edge output services and the edge source service.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RestEdgeController : WebApiController
    {
        private readonly IEnumerable<EdgeOutputService> edgeOutputs;
        private readonly EdgeSourcesService edgeSourcesService;
    }
}
