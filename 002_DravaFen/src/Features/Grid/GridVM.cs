using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.SubCUI.Controls;
using System.Collections.ObjectModel;
using System.Windows;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Holds the snap layout items and the preview placed in each slot.
    /// </summary>
    public class GridVM : ObservableObject
    {
        private readonly IDispatcher dispatcher;
        private readonly ICRUD settings;
        /// <summary>
        /// With auto-align on, the tiles are aligned a moment after previews start or stop, so
        /// previews that start together are aligned once.
        /// </summary>
        private readonly System.Timers.Timer alignTimer = new(250) { AutoReset = false };
        private bool isAutoAlign;

        /// <summary>
        /// The tiles start aligned in a grid; the startup layout, once loaded, puts them where they
        /// were saved.
        /// </summary>
        public GridVM(IEnumerable<SnapPreviewVM> snapPreviewVMs, bool isAutoAlign, ICRUD settings, IDispatcher dispatcher)
        {
            this.isAutoAlign = isAutoAlign;
            this.settings = settings;
            this.dispatcher = dispatcher;
            SnapPreviewVMs = new ObservableCollection<SnapPreviewVM>(snapPreviewVMs);
            SnapItems = new ObservableCollection<SnapItem>(SnapPreviewVMs.Select(tile => tile.SnapItem));
            GridLayout = new GridLayout { Items = SnapItems.ToList() };
            alignTimer.Elapsed += (s, e) => dispatcher.Invoke(Align);
            foreach (SnapPreviewVM tile in SnapPreviewVMs)
            {
                tile.IsStartedChanged += (s, isStarted) =>
                {
                    if (this.isAutoAlign)
                    {
                        alignTimer.Start();
                    }
                };
            }
            Align();
        }

        public GridLayout GridLayout { get; }

        /// <summary>
        /// The private setter lets the whole collection be replaced, so bindings see a new
        /// instance.
        /// </summary>
        public ObservableCollection<SnapItem> SnapItems { get; private set; }
        public ObservableCollection<SnapPreviewVM> SnapPreviewVMs { get; }
        public bool IsAutoAlign => isAutoAlign;

        public void SaveGridLayoutAsStartup() => GridLayout.SaveAsStartup(settings);

        public void LoadStartupLayout()
        {
            if (GridLayout.LoadStartup(settings))
            {
                ShowItems();
            }
        }

        /// <summary>
        /// Stops an alignment that is waiting to run, as the window closes.
        /// </summary>
        public void StopTimerIfSleuthActive()
        {
            if (alignTimer.Enabled)
            {
                alignTimer.Stop();
            }
        }

        /// <summary>
        /// Lays the tiles out in rows of as many columns as the square root of their number, the
        /// started previews first.
        /// </summary>
        private void Align()
        {
            SnapPreviewVM[] tiles = SnapPreviewVMs.OrderBy(tile => tile.Preview?.IsStarted == true ? 0 : 1).ThenBy(tile => tile.Id).ToArray();
            int columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(tiles.Length)));
            for (int i = 0; i < tiles.Length; i++)
            {
                SnapItem item = tiles[i].SnapItem;
                (item.X, item.Y) = (i % columns * item.Width, i / columns * item.Height);
            }
            ShowItems();
        }

        /// <summary>
        /// A new collection, so the drag host shows the items at their new places.
        /// </summary>
        private void ShowItems()
        {
            SnapItems = new ObservableCollection<SnapItem>(SnapItems);
            RaisePropertyChanged(nameof(SnapItems));
        }
    }
}
