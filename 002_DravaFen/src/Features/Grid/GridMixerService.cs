using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using DravaFen.Features.Rayfin;
using SymeBex.FenreRia.Models;
using System.Collections.Generic;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Drives a MediaLooks mixer that lays the inputs out in a grid of rows and columns.
    /// </summary>
    public class GridMixerService : ObservableObject
    {
        private readonly IEnumerable<SoldeNiaPreview> inputs;
        private readonly MMixerClass mixer;
        /// <summary>
        /// Converters that map an input to its grid column and row.
        /// </summary>
        private GridColumnConverter columnConverter;
        private int columns;
        private bool isPreviewing;
        private RelayCommand previewCmd;
        private GridRowConverter rowConverter;
        private int rows;

        public RelayCommand PreviewCmd { get; }
    }
}
