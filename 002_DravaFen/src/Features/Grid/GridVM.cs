using GalaSoft.MvvmLight;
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
        private bool isAutoAlign;

        /// <summary>
        /// The private setter lets the whole collection be replaced, so bindings see a new
        /// instance.
        /// </summary>
        public ObservableCollection<SnapItem> SnapItems { get; private set; }
        public ObservableCollection<SnapPreviewVM> SnapPreviewVMs { get; }
        public bool IsAutoAlign => isAutoAlign;
    }
}
