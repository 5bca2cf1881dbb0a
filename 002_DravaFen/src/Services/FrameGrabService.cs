/*
 * Takes a still as a framegrab from a channel's preview, as JPG when IsJpeg is set and as PNG
 * otherwise. IsJpeg is stored with the settings. Preview is set only by the constructor that takes
 * it and is left out of the stored copy.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using DravaFen.API.Interfaces;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Stills;
using DravaFen.Models;
using DravaFen.ViewModels;
using SymeBex.FenreRia.ViewModels;
using System.Drawing.Imaging;
using System.Text.Json.Serialization;

namespace DravaFen.Services
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class FrameGrabService : ObservableObject, IAsyncPictureTaker, ISetting, IId
    {
        [PrimaryKey] public int Id { get; set; }
        [JsonIgnore] public SymeBex.FenreRia.ViewModels.PreviewVM Preview { get; } 
        private bool isJpeg = false;
        public bool IsJpeg { get => isJpeg; set => Set(ref isJpeg, value); }

        [JsonConstructor]
        public FrameGrabService()
        {
        }

        public FrameGrabService(SymeBex.FenreRia.ViewModels.PreviewVM preview)
        {
            Preview = preview;
        }

        public Task<byte[]> TakePictureAsync() => Preview.TakeFramegrabAsync(IsJpeg ? SoldeNia.Core.Enums.ImageFileTypes.JPG : SoldeNia.Core.Enums.ImageFileTypes.PNG);
    }
}
