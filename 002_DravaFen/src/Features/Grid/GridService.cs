using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Features.DataDefinition;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.Toasts;
using DravaFen.Features.Input;
using DravaFen.Features.Projects;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System.Windows;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Composition root for grid mode, exposing the view models and services the grid view binds
    /// to.
    /// </summary>
    public class GridService
    {
        public GlobalStateListener GlobalStateListener { get; }
    
        public ProjectDetailsVM ProjectDetailsVM { get; }
        public GridPathSourceVM PathSourceVM { get; }
        public PictureSavingService PictureSavingService { get; }
        /// <summary>
        /// Clip and grid recording use separate instances of the same view model type.
        /// </summary>
        public GridRecordingVM ClipRecordingVM { get; }
        public MultiChannelFramegrabberVM MultiChannelFramegrabberVM { get; }
        public GridRecordingVM GridRecordingVM { get; }
        public GridMixerService GridMixerService { get; }
    }
}
