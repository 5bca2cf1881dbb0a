/*
 * Relays path changes from two sources under one set of events, with this service as sender. A
 * change of the data log's Directory becomes BaseDirectoryChanged. The picture path's directory
 * and filename template changes are passed on unchanged. SelectBaseDirectory raises
 * BaseDirectoryChanged directly with a given folder, without changing the data log.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalaSoft.MvvmLight.Command;
using DravaFen.Features.Data;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using System;
using System.IO;

namespace DravaFen.Services
{
    public class SCIPathSourceService
    {
        private readonly DataLoggingVM dataLoggingVM;
        private readonly PicturePathVM picturePath;
        private readonly SoldeNiaRecorder recorder;
        public event EventHandler<DirectoryInfo> BaseDirectoryChanged;
        public event EventHandler<string> DirectoryTemplateChanged;
        public event EventHandler<string> FilenameTemplateChanged;

        /// <summary>
        /// Passes on the data log's directory and the picture templates as they change.
        /// </summary>
        public SCIPathSourceService(DataLoggingVM dataLoggingVM, PicturePathVM picturePath, SoldeNiaRecorder recorder)
        {
            this.dataLoggingVM = dataLoggingVM;
            this.picturePath = picturePath;
            this.recorder = recorder;
            dataLoggingVM.PropertyChanged += (s, e) =>
            {
                // Other DataLoggingVM property changes are ignored, and the directory is read when
                // the event arrives.
                if (e.PropertyName == nameof(DataLoggingVM.Directory)) BaseDirectoryChanged?.Invoke(this, dataLoggingVM.Directory);
            };
            picturePath.DirectoryTemplateChanged += (s, e) => DirectoryTemplateChanged?.Invoke(this, e);
            picturePath.FilenameTemplateChanged += (s, e) => FilenameTemplateChanged?.Invoke(this, e);
        }

        public void SelectBaseDirectory(DirectoryInfo directory) => BaseDirectoryChanged?.Invoke(this, directory);
    }
}
