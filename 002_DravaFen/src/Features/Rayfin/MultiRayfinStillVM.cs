/*
 * Sends still capture to several sources at once and passes their results back through one set of
 * events. The constructor subscribes to every picture taking view model and RDIVM it is given. It
 * re-raises their stills on StillTakenOnChannel with this object as sender, and their saved files
 * on OnFileEvent as full paths. The single-still commands wait for every source and then raise
 * StillTaken. The series commands copy the shared rate onto each RDIVM and run that view model's
 * own start or stop command, so a start and the later stop share the started list and
 * isMultiRDIing.
 */
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.MediaCaptureWizard;
using DravaFen.API.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using DravaFen.Features.Grid;
using DravaFen.Features.RDI;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using SoldeNia.WPF.Infrastructure.Settings;
using CommunityToolkit.Mvvm.Messaging;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// The base class's Set(ref field, value, name) stores the value and raises PropertyChanged for the
/// named property only when the value differs.
/// </summary>
public class MultiRayfinStillVM : ObservableObject
{
    private readonly IDialogService dialog;
    private readonly IDispatcher dispatcher;
    private readonly PathService pathService;
    private readonly List<PathService> picturePathServices;
    private readonly MultiRayfinControlVM multiRayfinControlVM;
    private readonly IEnumerable<PictureTakingVM> pictureTakingVMs;
    private readonly IEnumerable<RDIVM> rdiVMs;
    /// <summary>
    /// Holds the RDIVMs from the last start, so a stop still reaches a source that was started even
    /// if rdiVMs later yields different items.
    /// </summary>
    private List<RDIVM> started = [];
    private readonly IEnumerable<MediaCaptureService> mediaCaptureServices;
    private readonly GridPathSourceService gridPathSourceService;
    private readonly MultiChannelRecorder recorders;

    private bool isFrameGrabSelected;
    private GalaSoft.MvvmLight.Command.RelayCommand multiRDIRateDownCmd;

    private GalaSoft.MvvmLight.Command.RelayCommand multiRDIRateUpCmd;

    private GalaSoft.MvvmLight.Command.RelayCommand multiSelectCmd;

    private bool isMultiRDI;
    private bool isMultiRDIing;
    /// <summary>
    /// Seconds between stills; it starts at 1, and the rate commands keep it between 0.5 and 10 in
    /// 0.5 steps.
    /// </summary>
    private double multiRDIRate;
    private string sessionDirectory;
    private GalaSoft.MvvmLight.Command.RelayCommand startInternalRDICmd;
    private GalaSoft.MvvmLight.Command.RelayCommand startRDICmd;
    private GalaSoft.MvvmLight.Command.RelayCommand stopInternalRDICmd;
    private GalaSoft.MvvmLight.Command.RelayCommand stopRDICmd;
    private GalaSoft.MvvmLight.Command.RelayCommand takeInternalPictureCmd;
    private GalaSoft.MvvmLight.Command.RelayCommand takePictureCmd;

    /// <summary>
    /// Stills and timed stills through each source's picture taking and RDI view models; the stills
    /// they take are told on here with their channel.
    /// </summary>
    public MultiRayfinStillVM(IEnumerable<PictureTakingVM> pictureTakingVMs, IEnumerable<RDIVM> rdiVMs)
    {
        this.pictureTakingVMs = pictureTakingVMs;
        this.rdiVMs = rdiVMs;
        multiRDIRate = 1;
        foreach (PictureTakingVM vm in pictureTakingVMs)
        {
            // The tuple from the source is passed on unchanged, and this object replaces the
            // source as sender, so listeners see one publisher for every channel.
            vm.PictureTaken += (s, still) => StillTakenOnChannel?.Invoke(this, still);
            // Only the saved file's full path goes out, not the source's event args.
            vm.PictureSaved += (s, e) => OnFileEvent?.Invoke(this, e.SavedFile.FullName);
        }

        foreach (RDIVM vm in rdiVMs)
        {
            // Series stills go out on the same event as single stills, so a listener can't tell
            // them apart by the event alone.
            vm.RDITaken += (s, still) => StillTakenOnChannel?.Invoke(this, still);
        }

        // The two still commands differ only in the flag passed to each source; the lambdas are
        // async, so Execute returns before the stills finish.
        TakePictureCmd = new RelayCommand(async () => await TakePicturesAsync(false));
        TakeInternalPictureCmd = new RelayCommand(async () => await TakePicturesAsync(true));
        // Start and stop gate each other through isMultiRDIing: after a start only the stop
        // commands can run, and after a stop only the starts, once WPF re-queries CanExecute.
        StartRDICmd = new RelayCommand(() => SetRDIing(true, vm => vm.StartRDICmd), () => !isMultiRDIing);
        StopRDICmd = new RelayCommand(() => SetRDIing(false, vm => vm.StopRDICmd), () => isMultiRDIing);
        StartInternalRDICmd = new RelayCommand(() => SetRDIing(true, vm => vm.StartInternalRDICmd), () => !isMultiRDIing);
        StopInternalRDICmd = new RelayCommand(() => SetRDIing(false, vm => vm.StopInternalRDICmd), () => isMultiRDIing);
        // As on each source, the rate is the seconds between stills: up takes them more often.
        MultiRDIRateUpCmd = new RelayCommand(() => Set(ref multiRDIRate, multiRDIRate - 0.5, nameof(MultiRDIRate)), () => multiRDIRate > 0.5);
        // Each step is 0.5 s, which a double holds exactly, so the bounds are hit exactly: from
        // the starting 1, one up gives 0.5 and eighteen downs give 10.
        MultiRDIRateDownCmd = new RelayCommand(() => Set(ref multiRDIRate, multiRDIRate + 0.5, nameof(MultiRDIRate)), () => multiRDIRate < 10);
        MultiSelectCmd = new RelayCommand(() => Set(ref isMultiRDI, !isMultiRDI, nameof(IsMultiRDI)));
    }

    public RelayCommand StopRDICmd { get; }

    public RelayCommand StopInternalRDICmd { get; }

    /// <summary>
    /// Raised once per still command, after TakePictureAsync has finished on every source, with
    /// empty args.
    /// </summary>
    public event EventHandler StillTaken;

    public RelayCommand MultiRDIRateDownCmd { get; }

    public bool IsMultiRDIing => isMultiRDIing;

    public RelayCommand StartInternalRDICmd { get; }

    public event EventHandler<string> OnFileEvent;

    public event EventHandler<Tuple<int, string>> StillTakenOnChannel;

    public bool IsFrameGrabSelected => isFrameGrabSelected;
    public double MultiRDIRate => multiRDIRate;

    public RelayCommand MultiSelectCmd { get; }

    public RelayCommand StartRDICmd { get; }

    public RelayCommand TakePictureCmd { get; }
    public RelayCommand TakeInternalPictureCmd { get; }
    public bool IsMultiRDI => isMultiRDI;

    public RelayCommand MultiRDIRateUpCmd { get; }

    /// <summary>
    /// Starts every source's TakePictureAsync before awaiting any of them, so they run together. If
    /// one throws, WhenAll rethrows once all have ended and StillTaken is not raised. With no
    /// sources, WhenAll completes at once and StillTaken still fires.
    /// </summary>
    private async Task TakePicturesAsync(bool isInternal)
    {
        await Task.WhenAll(pictureTakingVMs.Select(vm => vm.TakePictureAsync(isInternal)));
        StillTaken?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Starts or stops each source's series at the rate set here; a stop also stops those the start started.
    /// </summary>
    private void SetRDIing(bool isRDIing, Func<RDIVM, System.Windows.Input.ICommand> command)
    {
        // A start replaces started with a fresh list of the current rdiVMs. A stop iterates
        // started united with rdiVMs, and Union drops duplicates: with A and B started and rdiVMs
        // now B and C, the stop runs A, B and C once each. The rate is written before each command
        // runs, on starts and stops alike.
        foreach (RDIVM vm in isRDIing ? started = rdiVMs.ToList() : started.Union(rdiVMs))
        {
            vm.RDIRate = multiRDIRate;
            command(vm).Execute(null);
        }

        // Set only after every source's command has run; if one throws, isMultiRDIing keeps its
        // old value.
        Set(ref isMultiRDIing, isRDIing, nameof(IsMultiRDIing));
    }
}
