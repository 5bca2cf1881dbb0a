/*
 * Implements IInspectionFramegrabService by handing frame grabs to PictureTakingVM, which saves
 * them under the still path. FramegrabTaken events from it are re-raised with this service as the
 * sender. The file extension comes from PicturePathVM's file type. FilenameTemplate, Directory and
 * DirectoryTemplate are plain properties that nothing in this class reads.
 */
using SoldeNia.Core.Models;
using DravaFen.API.Interfaces;
using System;
using System.IO;

namespace DravaFen.Features.Stills
{
    public class InspectionFramegrabService : IInspectionFramegrabService
    {
        private readonly PicturePathVM picturePath;
        private readonly PictureTakingVM pictureTakingVM;

        public InspectionFramegrabService(PicturePathVM picturePath, PictureTakingVM pictureTakingVM)
        {
            this.picturePath = picturePath;
            this.pictureTakingVM = pictureTakingVM;
            pictureTakingVM.FramegrabTaken += (s, path) => FramegrabTaken?.Invoke(this, path);
        }

        public string FilenameTemplate { get; set; }

        public DirectoryInfo Directory { get; set; }

        public string GetFileExtension() => picturePath.FileExtension;

        public string DirectoryTemplate { get; set; }

        public event EventHandler<string> FramegrabTaken;

        public Task TakeFramegrabAsync(SymeBex.FenreRia.Interfaces.IFramegrabbable preview)
        {
            return pictureTakingVM.TakeFramegrabAsync(preview);
        }
    }
}
