/*
 * Maps HTTP GET routes onto inspector events. Each route has an "addevent" form and a
 * "createevent" form that run the same action, with or without field names.
 */
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using System.Reflection;

namespace DravaFen.Features.Inspector
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RestInspectorController : WebApiController
    {
        private readonly InspectorService inspectorService;

        public RestInspectorController(InspectorService inspectorService)
        {
            this.inspectorService = inspectorService;
        }

        [Route(HttpVerbs.Get, "/addevent/{eventName}")]
        [Route(HttpVerbs.Get, "/createevent/{eventName}")]
        public void AddEvent(string eventName)
        {
            // The request waits here until the event has been added. GetResult throws the task's
            // own exception rather than wrapping it.
            inspectorService.AddEventAsync(eventName).GetAwaiter().GetResult();
        }

        [Route(HttpVerbs.Get, "/addevent/{eventName}/{fieldNames}")]
        [Route(HttpVerbs.Get, "/createevent/{eventName}/{fieldNames}")]
        public void AddEvent(string eventName, string fieldNames)
        {
            inspectorService.AddEventAsync(eventName, fieldNames).GetAwaiter().GetResult();
        }
    }
}
