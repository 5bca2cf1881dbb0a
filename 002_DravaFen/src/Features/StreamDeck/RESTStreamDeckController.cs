using System.Windows;
using DravaFen;
using EmbedIO.WebApi;
using EmbedIO;
using DravaFen.Features.Stills;

namespace DravaFen.Features.StreamDeck
{
    /// <summary>
    /// Web API controller, so button-panel requests reach stills through the picture taker below.
    /// </summary>
    public class RESTStreamDeckController : WebApiController
    {
        /// <summary>
        /// A single picture taker serves every request this controller handles.
        /// </summary>
        private readonly PictureTakingVM asyncPictureTaker;

        public RESTStreamDeckController(PictureTakingVM asyncPictureTaker)
        {
            this.asyncPictureTaker = asyncPictureTaker;
        }
    }
}
