/*
 * EmbedIO Web API controller that takes a still through the injected PictureTakingVM on GET
 * /streamdeck/still, and answers 404 when no view model was supplied.
 */
using System.Windows;
using DravaFen;
using EmbedIO.WebApi;
using EmbedIO;
using EmbedIO.Routing;
using DravaFen.Features.Stills;

namespace DravaFen.Features.StreamDeck
{
    public class RESTStreamDeckController : WebApiController
    {
        private readonly PictureTakingVM pictureTakingVM;

        public RESTStreamDeckController(PictureTakingVM pictureTakingVM)
        {
            this.pictureTakingVM = pictureTakingVM;
        }

        [Route(HttpVerbs.Get, "/streamdeck/still")]
        public Task TakeStill() => (pictureTakingVM ?? throw HttpException.NotFound("No video has priority")).TakePictureAsync(false, false);
    }
}
