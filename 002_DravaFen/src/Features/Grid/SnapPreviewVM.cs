/*
 * Wraps one channel's PreviewVM as a draggable grid tile. It creates the SnapItem that the drag
 * host moves and forwards the preview's started changes with itself as the sender. It also keeps
 * the tile's rectangle as a saved setting.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI.Controls;
using System;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows;

namespace DravaFen.Features.Grid
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class SnapPreviewVM : ObservableObject, ISetting, IId, IPrepareToSave
    {
        private const double DefaultWidth = 480;
        private const double DefaultHeight = 270;
        private Rect gridPosition;
        private SnapItem snapItem;

        /// <summary>
        /// For settings read from JSON; such an instance has no preview or SnapItem, only Id and
        /// GridPosition.
        /// </summary>
        [JsonConstructor]
        public SnapPreviewVM()
        {
        }

        /// <summary>
        /// The tile of one channel's preview, at the grid's default tile size.
        /// </summary>
        public SnapPreviewVM(PreviewVM preview)
        {
            Id = preview.Id;
            Preview = preview;
            // The SnapItem shares the preview's Id and carries this object as its content; 480 by
            // 270 gives a 16:9 tile.
            snapItem = new SnapItem { Id = preview.Id, Width = DefaultWidth, Height = DefaultHeight, Content = this };
            preview.IsStartedChanged += (s, isStarted) => IsStartedChanged?.Invoke(this, isStarted);
        }

        public event EventHandler<bool?>? IsStartedChanged;

        [PrimaryKey]
        public int Id { get; set; }

        [JsonConverter(typeof(RectJsonConverter))]
        public Rect GridPosition => gridPosition;

        [JsonIgnore]
        public SnapItem SnapItem => snapItem;
        [JsonIgnore]
        public PreviewVM Preview { get; private set; }

        /// <summary>
        /// The tile is saved where it has been dragged to.
        /// </summary>
        public void PrepareToSave()
        {
            // GridPosition has no setter, so this copy of the SnapItem's current place and size is
            // the only way its rectangle changes.
            gridPosition = new Rect(snapItem.X, snapItem.Y, snapItem.Width, snapItem.Height);
        }
    }
}
