using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Views;
using SoldeNia.Core.Enums;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Picture folder and file name settings, persisted by Id.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class PicturePathVM : ObservableObject, ISetting, IId
    {
        /// <summary>
        /// Default name is hours, minutes, seconds and milliseconds, e.g. 14:03:07.250 gives
        /// "140307_250".
        /// </summary>
        private const string DefaultFilenameTemplate = "${HH}${mm}${ss}_${fff}";
        private const ImageFileTypes DefaultFileType = ImageFileTypes.JPEG;

        private readonly PathService picturePathService;
        private DirectoryInfo baseDirectory;
        private string directoryTemplate;
        private string filenameTemplate;
        private ImageFileTypes fileType;
        private RelayCommand selectDirectoryCmd;

        /// <summary>
        /// Raised with the new template text when the file name template changes.
        /// </summary>
        public event EventHandler<string> FilenameTemplateChanged;

        [PrimaryKey]
        public int Id { get; set; }

        public string FilenameTemplate => filenameTemplate;
        public string DirectoryTemplate => directoryTemplate;
        public ImageFileTypes FileType => fileType;

        public DirectoryInfo BaseDirectory => baseDirectory;

        public event EventHandler<string> DirectoryTemplateChanged;

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd { get; }
    }
}
