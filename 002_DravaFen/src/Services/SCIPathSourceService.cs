using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.Command;
using DravaFen.Features.Data;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using System;
using System.IO;

namespace DravaFen.Services
{
    /// <summary>
    /// Gathers path events for data logging, pictures and recordings under one source.
    /// </summary>
    public class SCIPathSourceService
    {
        private readonly DataLoggingVM dataLoggingVM;
        private readonly PicturePathVM pictureSaver;
        private readonly SoldeNiaRecorder recordingVM;
        /// <summary>
        /// These events share their names and argument types with GridPathSourceService, so
        /// handlers can subscribe to either.
        /// </summary>
        public event EventHandler<DirectoryInfo> BaseDirectoryChanged;
        public event EventHandler<string> DirectoryTemplateChanged;
        public event EventHandler<string> FilenameTemplateChanged;
    }
}
