using SoldeNia.Core.Models;
using DravaFen.API.Interfaces;
using System;
using System.IO;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Exposes the picture path and template settings to callers of the inspection framegrab
    /// interface.
    /// </summary>
    public class InspectionFramegrabService : IInspectionFramegrabService
    {
        private readonly PicturePathVM picturePath;
        private readonly PictureTakingVM pictureTakingVM;

        public string FilenameTemplate { get; set; }

        public DirectoryInfo Directory { get; set; }

        /// <summary>
        /// Always reports "jpg", whatever file type the picture settings hold.
        /// </summary>
        public string GetFileExtension() => "jpg";

        public string DirectoryTemplate { get; set; }

        public event EventHandler<string> FramegrabTaken;

        public Task TakeFramegrabAsync(SymeBex.FenreRia.Interfaces.IFramegrabbable preview)
        {
            throw new NotImplementedException("gap: issue 14");
        }
    }
}
