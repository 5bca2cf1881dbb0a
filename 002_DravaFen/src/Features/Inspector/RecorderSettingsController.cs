/*
 * Serves the channel recorders' settings over HTTP. GET returns all recorders or one by index, and
 * PUT replaces one recorder's settings from the request body. Recorders are addressed by their
 * position in the array given at construction. The RecorderSettings record is the shape sent and
 * received, and Of builds it from a recorder.
 */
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
        private readonly SoldeNiaRecorder[] recorders;

        public RecorderSettingsController(SoldeNiaRecorder[] recorders)
        {
            this.recorders = recorders;
        }

        [Route(HttpVerbs.Get, "/recorders")]
        public IEnumerable<RecorderSettings> GetSettings() => recorders.Select(RecorderSettings.Of).ToList();

        [Route(HttpVerbs.Get, "/recorders/{index}")]
        public RecorderSettings GetSettings(int index) => RecorderSettings.Of(GetRecorder(index));

        /// <summary>
        /// Sets every setting of the recorder at the index to the one sent; a recording in progress
        /// keeps its own until it restarts.
        /// </summary>
        [Route(HttpVerbs.Put, "/recorders/{index}")]
        public async Task SetSettings(int index)
        {
            SoldeNiaRecorder recorder = GetRecorder(index);
            // A missing body answers 400 before anything is changed.
            RecorderSettings settings = await HttpContext.GetRequestDataAsync<RecorderSettings>() ?? throw HttpException.BadRequest("No settings");
            // The values are assigned one at a time, so if a setter throws, the values set before
            // it stay set.
            recorder.Bitrate = settings.Bitrate;
            recorder.Encoder = settings.Encoder;
            recorder.FrameRate = settings.FrameRate;
            recorder.Resolution = settings.Resolution;
            recorder.SplitTimeMinutes = settings.SplitTimeMinutes;
            recorder.DirectoryTemplate = settings.DirectoryTemplate;
            recorder.FilenameTemplate = settings.FilenameTemplate;
            recorder.IsEmbeddingAudio = settings.IsEmbeddingAudio;
        }

        /// <summary>
        /// An index past the end or below zero finds no element and answers 404. Example: with 4
        /// recorders, index 4 gives "No recorder 4".
        /// </summary>
        private SoldeNiaRecorder GetRecorder(int index) => recorders.ElementAtOrDefault(index) ?? throw HttpException.NotFound($"No recorder {index}");

        public record RecorderSettings(int Bitrate, string Encoder, double FrameRate, System.Drawing.Size Resolution, int SplitTimeMinutes, string DirectoryTemplate, string FilenameTemplate, bool IsEmbeddingAudio)
        {
            public static RecorderSettings Of(SoldeNiaRecorder r) => new(r.Bitrate, r.Encoder, r.FrameRate, r.Resolution, r.SplitTimeMinutes, r.DirectoryTemplate, r.FilenameTemplate, r.IsEmbeddingAudio);
        }
    }
}
