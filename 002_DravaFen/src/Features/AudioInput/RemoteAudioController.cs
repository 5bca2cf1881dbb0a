/*
 * EmbedIO Web API controller that lets a remote HTTP client change the audio device and gain of
 * the MPLink it was given, through two GET routes.
 */
using System.Text.Json;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using SymeBex.FenreRia.Models;

namespace DravaFen.Features.AudioInput
{
    public class RemoteAudioController : WebApiController
    {
        private readonly MPLink link;

        public RemoteAudioController(MPLink link)
        {
            this.link = link;
        }

        /// <summary>
        /// Both URL segments bind by name to the parameters and reach the link unchanged.
        /// </summary>
        [Route(HttpVerbs.Get, "/audio/device/{audioDevice}/{gain}")]
        public void SetAudioDevice(string audioDevice, int gain)
        {
            link.SetAudioDevice(audioDevice, gain);
        }

        [Route(HttpVerbs.Get, "/audio/gain/{gain}")]
        public void SetAudioGain(int gain)
        {
            link.SetAudioGain(gain);
        }
    }
}
