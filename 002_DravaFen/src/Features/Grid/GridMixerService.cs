/*
 * Mixes every input preview into one MPlatform mixer picture laid out as a grid, switched on and
 * off by PreviewCmd. Starting adds one stream per input, named by its index and placed by the
 * column and row converters, then starts the mixer. Stopping removes the streams by the same index
 * names and closes the mixer. IsPreviewing follows each toggle with a change notification.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using DravaFen.Features.Rayfin;
using SymeBex.FenreRia.Models;
using System.Collections.Generic;
using System.Globalization;

namespace DravaFen.Features.Grid
{
    public class GridMixerService : ObservableObject
    {
        private readonly IEnumerable<SoldeNiaPreview> inputs;
        private readonly MMixerClass mixer;
        private GridColumnConverter columnConverter;
        private int columns;
        private bool isPreviewing;
        private RelayCommand previewCmd;
        private GridRowConverter rowConverter;
        private int rows;

        public GridMixerService(IEnumerable<SoldeNiaPreview> inputs)
        {
            this.inputs = inputs;
            mixer = new MMixerClass();
            columnConverter = new GridColumnConverter();
            rowConverter = new GridRowConverter();
            previewCmd = new RelayCommand(TogglePreview);
        }

        public RelayCommand PreviewCmd => previewCmd;

        public bool IsPreviewing => isPreviewing;

        /// <summary>
        /// Starts the mix with each input in its cell of a grid with as many columns as the square
        /// root of their number, or stops it.
        /// </summary>
        private void TogglePreview()
        {
            SoldeNiaPreview[] previews = inputs.ToArray();
            if (isPreviewing)
            {
                for (int i = 0; i < previews.Length; i++)
                {
                    mixer.StreamsRemove(i.ToString());
                }
                mixer.ObjectClose();
                Set(nameof(IsPreviewing), ref isPreviewing, false);
                return;
            }
            // Max(1, …) keeps an empty input list from giving zero columns and a division by zero.
            // Example: 5 inputs give ceil(√5)=3 columns and ceil(5/3)=2 rows.
            columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(previews.Length)));
            rows = Math.Max(1, (int)Math.Ceiling(previews.Length / (double)columns));
            for (int i = 0; i < previews.Length; i++)
            {
                int column = (int)columnConverter.Convert(i, typeof(int), columns, CultureInfo.InvariantCulture);
                int row = (int)rowConverter.Convert(i, typeof(int), columns, CultureInfo.InvariantCulture);
                // Each rectangle is a fraction of the output. With 3 columns and 2 rows, an input
                // placed in column 1, row 1 gets x=0.333… y=0.5 w=0.333… h=0.5. Invariant
                // formatting keeps a dot as the decimal separator in any culture.
                mixer.StreamsAdd(i.ToString(), previews[i], FormattableString.Invariant($"x={column / (double)columns} y={row / (double)rows} w={1d / columns} h={1d / rows}"));
            }
            mixer.ObjectStart(null);
            Set(nameof(IsPreviewing), ref isPreviewing, true);
        }
    }
}
