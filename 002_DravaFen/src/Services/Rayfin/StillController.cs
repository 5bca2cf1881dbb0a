using DravaFen.FunctionalityLayers;
using SymeBex.DVR.Rayfin.RestClient;
using System.Windows;
using DravaFen;
using DravaFen.Video;
using EmbedIO.WebApi;
using EmbedIO;
using DravaFen.Features.Stills;
using SoldeNia.WPF.Features.ContextMenus;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// Holds an array of picture takers, so one controller can reach more than one source.
    /// </summary>
    public class StillController: WebApiController
    {
        private readonly PictureTakingVM[] takePicture;
    }
}
