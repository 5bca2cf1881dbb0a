using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using DravaFen.Features.Recording;
using System.Reflection;

namespace DravaFen.Features.Inspector
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RecorderSettingsController : WebApiController
    {
        /// <summary>
        /// Recorders whose settings this controller exposes.
        /// </summary>
        private readonly SoldeNiaRecorder[] recordingVMs;

        public RecorderSettingsController(SoldeNiaRecorder[] recordingVMs)
        {
            this.recordingVMs = recordingVMs;
        }
    }
}
