/*
 * Holds a base directory plus a directory template and a filename template. Each setter raises its
 * change event on every assignment, even when the value is unchanged. BaseDirectory hands on a
 * DirectoryInfo built from the new string, which throws for null.
 */
using DravaFen.Features.Stills;
using System;
using System.IO;
using System.Runtime;

namespace DravaFen.Services
{
    public class GridPathSourceService
    {
        private readonly PathService picturePathService;

        private string baseDirectory;
        private string directoryTemplate = string.Empty;
        private string filenameTemplate = string.Empty;

        public string FilenameTemplate { get => filenameTemplate; set { filenameTemplate = value; FilenameTemplateChanged?.Invoke(this, value); } }
        public string DirectoryTemplate { get => directoryTemplate; set { directoryTemplate = value; DirectoryTemplateChanged?.Invoke(this, value); } }
        public string BaseDirectory { get => baseDirectory; set { baseDirectory = value; BaseDirectoryChanged?.Invoke(this, new DirectoryInfo(value)); } }

        public event EventHandler<DirectoryInfo> BaseDirectoryChanged;
        public event EventHandler<string> DirectoryTemplateChanged;
        public event EventHandler<string> FilenameTemplateChanged;
    }
}
