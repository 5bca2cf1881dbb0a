/*
 * Gives the grid view one object through which it reaches the grid's view models and services, all
 * received ready-made in the constructor. Only the grid view model stays private, and it is used
 * to load the startup layout on request.
 */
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
    public class GridService
    {
        private readonly GridVM gridVM;

        /// <summary>
        /// The two GridRecordingVM arguments go to separate properties by position: the first
        /// becomes ClipRecordingVM and the second becomes GridRecordingVM.
        /// </summary>
        public GridService(GridVM gridVM, GlobalStateListener globalStateListener, ProjectDetailsVM projectDetailsVM, GridPathSourceVM pathSourceVM, PictureSavingService pictureSavingService,
            GridRecordingVM clipRecordingVM, GridRecordingVM gridRecordingVM, MultiChannelFramegrabberVM multiChannelFramegrabberVM, GridMixerService gridMixerService)
        {
            this.gridVM = gridVM;
            GlobalStateListener = globalStateListener;
            ProjectDetailsVM = projectDetailsVM;
            PathSourceVM = pathSourceVM;
            PictureSavingService = pictureSavingService;
            ClipRecordingVM = clipRecordingVM;
            GridRecordingVM = gridRecordingVM;
            MultiChannelFramegrabberVM = multiChannelFramegrabberVM;
            GridMixerService = gridMixerService;
        }

        /// <summary>
        /// Opens the grid with the startup layout saved at the last close.
        /// </summary>
        public void LoadInitialLayout() => gridVM.LoadStartupLayout();

        public GlobalStateListener GlobalStateListener { get; }
    
        public ProjectDetailsVM ProjectDetailsVM { get; }
        public GridPathSourceVM PathSourceVM { get; }
        public PictureSavingService PictureSavingService { get; }
        public GridRecordingVM ClipRecordingVM { get; }
        public MultiChannelFramegrabberVM MultiChannelFramegrabberVM { get; }
        public GridRecordingVM GridRecordingVM { get; }
        public GridMixerService GridMixerService { get; }
    }
}
