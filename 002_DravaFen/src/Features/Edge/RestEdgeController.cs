/*
 * REST endpoints over the Edge outputs and sources. They list sources and outputs, and start or
 * stop one output picked by its index in the order that edgeOutputs enumerates.
 */
using System.Collections.Generic;
using System.Reflection;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;

namespace DravaFen.Features.Edge
{
    [Obfuscation(Exclude = true)]
    public class RestEdgeController : WebApiController
    {
        private readonly IEnumerable<EdgeOutputService> edgeOutputs;
        private readonly EdgeSourcesService edgeSourcesService;

        public RestEdgeController(IEnumerable<EdgeOutputService> edgeOutputs, EdgeSourcesService edgeSourcesService)
        {
            this.edgeOutputs = edgeOutputs;
            this.edgeSourcesService = edgeSourcesService;
        }

        /// <summary>
        /// The computers on the Edge server with the channels each publishes.
        /// </summary>
        [Route(HttpVerbs.Get, "/edge/sources")]
        public object GetSources() => edgeSourcesService.EdgeSources.Select(s => new { s.Identity, s.Channels }).ToList();

        /// <summary>
        /// Index is the position in edgeOutputs that the start and stop routes take, so
        /// /edge/outputs/1/start acts on the second output.
        /// </summary>
        [Route(HttpVerbs.Get, "/edge/outputs")]
        public object GetOutputs() => edgeOutputs.Select((o, i) => new { Index = i, o.IsStreaming, o.Address, o.Resolution, o.FrameRate, o.BitRate, o.Encoder }).ToList();

        /// <summary>
        /// Starts the output again on the input it last streamed.
        /// </summary>
        [Route(HttpVerbs.Get, "/edge/outputs/{index}/start")]
        public Task StartOutput(int index) => GetOutput(index).StartAsync(GetOutput(index).SelectedInput, null);

        [Route(HttpVerbs.Get, "/edge/outputs/{index}/stop")]
        public Task StopOutput(int index) => GetOutput(index).StopAsync();

        /// <summary>
        /// An index outside the list, including a negative one, gives 404 Not Found instead of an
        /// exception from the list.
        /// </summary>
        private EdgeOutputService GetOutput(int index) => edgeOutputs.ElementAtOrDefault(index) ?? throw HttpException.NotFound($"No Edge output {index}");
    }
}
