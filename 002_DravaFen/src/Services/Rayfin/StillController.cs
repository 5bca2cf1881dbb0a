using System.Windows;
using DravaFen;
using EmbedIO.WebApi;
using EmbedIO;
using EmbedIO.Routing;
using DravaFen.Features.Stills;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// Holds an array of picture takers, so one controller can reach more than one source.
    /// </summary>
    public class StillController: WebApiController
    {
        private readonly PictureTakingVM[] pictureTakers;

        public StillController(PictureTakingVM[] pictureTakers)
        {
            this.pictureTakers = pictureTakers;
        }

        /// <summary>
        /// A still from the source at the index, saved topside.
        /// </summary>
        [Route(HttpVerbs.Get, "/stills/{index}")]
        public Task TakeStill(int index) => GetTaker(index).TakePictureAsync(false, false);

        /// <summary>
        /// A still from the source at the index, kept on the camera.
        /// </summary>
        [Route(HttpVerbs.Get, "/stills/{index}/internal")]
        public Task TakeInternalStill(int index) => GetTaker(index).TakePictureAsync(true, false);

        private PictureTakingVM GetTaker(int index) => pictureTakers.ElementAtOrDefault(index) ?? throw HttpException.NotFound($"No picture source {index}");
    }
}
