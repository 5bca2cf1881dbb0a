using System.Windows;
using DravaFen;
using EmbedIO.WebApi;
using EmbedIO;
using DravaFen.Features.Stills;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// Holds an array of picture takers, so one controller can reach more than one source.
    /// </summary>
    public class StillController: WebApiController
    {
        private readonly PictureTakingVM[] takePicture;

        public StillController(PictureTakingVM[] takePicture)
        {
            this.takePicture = takePicture;
        }
    }
}
