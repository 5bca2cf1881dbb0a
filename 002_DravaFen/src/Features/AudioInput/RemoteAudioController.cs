using System.Text.Json;
using EmbedIO;
using EmbedIO.WebApi;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.AudioInput
{
    /// <summary>
    /// An EmbedIO Web API controller that keeps its MPLink in a readonly field set once.
    /// </summary>
    public class RemoteAudioController : WebApiController
    {
        private readonly MPLink mFileClass;
    }
}
