/*
 * Holds where stills are saved, as a stored setting: the base directory, a directory template, a
 * filename template and the image type. It combines them into the single path template of a
 * PathService. Every PropertyChanged rebuilds that template, so GetPath parses the current
 * combination. The two template setters also raise their own events when the value really changes.
 */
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
    [Obfuscation(Exclude = true)]
    public class PicturePathVM : ObservableObject, ISetting, IId
    {
        private const string DefaultFilenameTemplate = "${HH}${mm}${ss}_${fff}";
        private const ImageFileTypes DefaultFileType = ImageFileTypes.JPEG;

        private readonly PathService picturePathService;
        private DirectoryInfo baseDirectory;
        private string directoryTemplate;
        private string filenameTemplate;
        private ImageFileTypes fileType;
        private RelayCommand selectDirectoryCmd;

        public event EventHandler<string> FilenameTemplateChanged;

        [JsonConstructor]
        public PicturePathVM()
        {
            filenameTemplate = DefaultFilenameTemplate;
            fileType = DefaultFileType;
            directoryTemplate = string.Empty;
            // DoNotVerify returns the path even when the folder doesn't exist; the saver creates
            // folders when it writes.
            baseDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify));
        }

        /// <summary>
        /// Keeps the path service's template to the base directory, the two templates and the file
        /// type's extension.
        /// </summary>
        public PicturePathVM(PathService picturePathService) : this()
        {
            this.picturePathService = picturePathService;
            // Subscribed before the first build, so each later change of any property rebuilds the
            // template.
            PropertyChanged += (s, e) => UpdatePathTemplate();
            UpdatePathTemplate();
        }

        [PrimaryKey]
        public int Id { get; set; }

        public string FilenameTemplate
        {
            get => filenameTemplate;
            set
            {
                // FilenameTemplateChanged fires only when Set reports a real change.
                if (Set(ref filenameTemplate, value))
                {
                    FilenameTemplateChanged?.Invoke(this, value);
                }
            }
        }

        public string DirectoryTemplate
        {
            get => directoryTemplate;
            set
            {
                if (Set(ref directoryTemplate, value))
                {
                    DirectoryTemplateChanged?.Invoke(this, value);
                }
            }
        }

        public ImageFileTypes FileType
        {
            get => fileType;
            set => Set(ref fileType, value);
        }

        public DirectoryInfo BaseDirectory
        {
            get => baseDirectory;
            set => Set(ref baseDirectory, value);
        }

        public event EventHandler<string> DirectoryTemplateChanged;

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ??= new RelayCommand(() =>
        {
            // A cancelled dialog returns null and leaves BaseDirectory as it was.
            string folder = PathService.FolderBrowserDialog();
            if (!string.IsNullOrEmpty(folder))
            {
                BaseDirectory = new DirectoryInfo(folder);
            }
        });

        /// <summary>
        /// The extension of the file type: "png", else "jpg".
        /// </summary>
        [JsonIgnore]
        public string FileExtension => FileType == ImageFileTypes.PNG ? "png" : "jpg";

        private void UpdatePathTemplate()
        {
            // Path.Combine skips the empty default directory template, giving
            // <Pictures>\${HH}${mm}${ss}_${fff}.jpg with the defaults; a null template would make
            // it throw.
            picturePathService.PathTemplate = Path.Combine(BaseDirectory.FullName, DirectoryTemplate, FilenameTemplate) + "." + FileExtension;
        }
    }
}
