/*
 * Shows video from a Medialooks preview object in WPF through a D3DImage. The constructor turns on
 * WPF preview mode and enables preview, then hooks every input's start/stop events, the stream
 * connect/disconnect events and MPLink's Stopping event, and it starts preview for any input that
 * is already running. Each "wpf_nextframe" event brings a Direct3D surface. The code keeps one
 * counted reference to that surface in pSavedSurfaceIUnk under surfaceSync. When the surface
 * changes, it rebinds it as the image's back buffer on the dispatcher, and then it marks the whole
 * image dirty. Stopping awaits the preview object, then detaches the back buffer and releases the
 * saved reference on the dispatcher. Frame grabs read a frame from the media object of the input
 * that was started last.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using MPLATFORMLib;
using SoldeNia.Core.Enums;
using SoldeNia.WPF.Shared.Dispatch;
using SoldeNia.WPF.Shared.EventLogs;
using SoldeNia.WPF.Shared.Medialooks;
using SymeBex.FenreRia.Controls;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace SymeBex.FenreRia.ViewModels;

public partial class PreviewVM : GalaSoft.MvvmLight.ObservableObject, SymeBex.FenreRia.Interfaces.IFramegrabbable, INexusPreview
{
    private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
    private RelayCommand fullScreenCmd;
    private OutputWindow fullScreenWindow;
    private int id;
    private bool isPreviewing;
    private bool isStarted;
    private Thickness previewButtonMargin;
    private Thickness previewEnhanceMargin;
    private IPreviewInput previewInput;
    private Thickness previewPopoutMargin;
    /// <summary>
    /// Holds one COM reference of its own, added in MPreview_OnEvent, and released when a different
    /// surface replaces it or in ReleaseSavedSurface; zero means there is no surface.
    /// </summary>
    private IntPtr pSavedSurfaceIUnk;
    private readonly SoldeNiaImage previewImage = new();
    private RelayCommand<bool> setIsPreviewingCmd;
    private RelayCommand startEnhanceCmd;
    private RelayCommand stopCmd;
    private RelayCommand stopEnhanceCmd;
    private RelayCommand toggleIsPreviewingCmd;
    /// <summary>
    /// Guards pSavedSurfaceIUnk and the image's Lock, back-buffer and dirty-rect calls, so a frame
    /// event and a refresh or clear never interleave.
    /// </summary>
    private readonly object surfaceSync = new();
    /// <summary>
    /// Passed to every SetBackBuffer call.
    /// </summary>
    private bool isSoftwareFallbackEnabled = true;
    /// <summary>
    /// Set by a stream disconnect and cleared on each start; while it is set, the next Connected
    /// event stops the preview before it restarts.
    /// </summary>
    private bool signalDropped;
    /// <summary>
    /// Stays a separate empty image until the first RefreshPreview assigns previewImage to it.
    /// </summary>
    private SoldeNiaImage previewSource = new();

    public PreviewVM(SoldeNiaPreview preview, IEnumerable<IPreviewInput> inputs, SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher, int id)
    {
        Id = id;
        Preview = preview ?? throw new ArgumentNullException(nameof(preview));
        Inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
        this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));

        ImageEnhancementService = new SymeBex.FenreRia.Services.ImageEnhancementService(previewImage, dispatcher);
        // Sets the preview object's property table to WPF preview mode ("wpf_preview" becomes
        // "True") before preview is enabled and before any input starts.
        preview.PropsSet("wpf_preview", true.ToString());
        preview.PropsSet("wpf_preview.update", "0");
        // Sets isPreviewing to true, so frames are requested from the start.
        this.SetPreviewIsEnabled(true);
        foreach (var input in Inputs)
        {
            if (input != null)
            {
                input.IsStartedChanged += this.Input_IsStartedChanged;
                if (input is IStreamInput streamInput)
                {
                    // The lambda adapts the async handler to the event; the Task it returns is not
                    // awaited.
                    streamInput.Connected += (s, e) => StreamInput_Connected(s, e);

                    streamInput.Disconnected += this.StreamInput_Disconnected;
                }
                if (input is MPLink link)
                {
                    // A stopping MPLink runs the full stop (preview stop plus surface clear)
                    // through this event instead of through Input_IsStartedChanged.
                    link.Stopping += this.StopCoreAsync;
                }
                // A null IsStarted counts as not started; if several inputs are already running,
                // each one calls StartPreview, and the last of them stays as previewInput.
                if (input.IsStarted ?? false)
                {
                    this.StartPreview(input);
                }
            }
        }
        preview.IsStartedChanged += Preview_IsStartedChanged;
        preview.OnEvent += MPreview_OnEvent;
        previewImage.IsFrontBufferAvailableChanged += PreviewSource_IsFrontBufferAvailableChanged;
    }

    public event EventHandler<IMPlugins> IMPluginsChanged;

    public event EventHandler<bool?> InputIsStartedChanged;

    public event EventHandler<bool> IsFullScreenChanged;

    public event EventHandler<bool?> IsStartedChanged;

    /// <summary>
    /// Removes the IsStartedChanged and Stopping handlers that the constructor added to each
    /// non-null input.
    /// </summary>
    ~PreviewVM()
    {
        foreach (var input in this.Inputs)
        {
            if (input != null)
            {
                input.IsStartedChanged -= this.Input_IsStartedChanged;
                if (input is MPLink link)
                {
                    link.Stopping -= this.StopCoreAsync;
                }
            }
        }
    }

    public RelayCommand FullScreenCommand
    {
        get
        {
            // Created on first access and then cached; the same pattern is used for every command
            // below.
            return this.fullScreenCmd ?? (this.fullScreenCmd = new RelayCommand(delegate ()
            {
                this.FullScreen();
            }, false));
        }
    }

    public int Id
    {
        get
        {
            return this.id;
        }

        set
        {
            this.id = value;
            this.RaisePropertyChanged("Id");
        }
    }

    public ImageEnhancementService ImageEnhancementService { get; private set; }

    public IMPlugins IMPlugins
    {
        get
        {
            return this.Preview;
        }
    }

    public IEnumerable<IPreviewInput> Inputs { get; }

    public bool IsFullScreen { get; set; }

    public bool IsSoftwareFallbackEnabled
    {
        get
        {
            return this.isSoftwareFallbackEnabled;
        }

        set
        {
            this.Set<bool>("IsSoftwareFallbackEnabled", ref this.isSoftwareFallbackEnabled, value);
        }
    }

    /// <summary>
    /// IsStartedChanged is raised only when Set reports a real change of value.
    /// </summary>
    public bool IsStarted
    {
        get
        {
            return this.isStarted;
        }

        set
        {
            if (this.Set<bool>("IsStarted", ref this.isStarted, value))
            {
                this.IsStartedChanged?.Invoke(this, value);
            }
        }
    }

    public SoldeNiaPreview Preview { get; }

    public Thickness PreviewButtonMargin
    {
        get
        {
            return this.previewButtonMargin;
        }

        set
        {
            this.Set<Thickness>("PreviewButtonMargin", ref this.previewButtonMargin, value);
        }
    }

    public Thickness PreviewEnhanceMargin
    {
        get
        {
            return this.previewEnhanceMargin;
        }

        set
        {
            this.Set<Thickness>("PreviewEnhanceMargin", ref this.previewEnhanceMargin, value);
        }
    }

    public Thickness PreviewPopoutMargin
    {
        get
        {
            return this.previewPopoutMargin;
        }

        set
        {
            this.Set<Thickness>("PreviewPopoutMargin", ref this.previewPopoutMargin, value);
        }
    }

    public SoldeNiaImage PreviewSource => this.previewSource;

    public RelayCommand<bool> SetIsPreviewingCmd
    {
        get
        {
            return this.setIsPreviewingCmd ?? (this.setIsPreviewingCmd = new RelayCommand<bool>(delegate (bool b)
            {
                this.SetPreviewIsEnabled(b);
            }, false));
        }
    }

    public RelayCommand StartEnhanceCmd
    {
        get
        {
            return this.startEnhanceCmd ?? (this.startEnhanceCmd = new RelayCommand(delegate ()
            {
                this.ImageEnhancementService.EnhanceImage();
            }, false));
        }
    }

    public RelayCommand StopCmd
    {
        get
        {
            return this.stopCmd ?? (this.stopCmd = new RelayCommand(delegate ()
            {
                // The Task from StopAsync is not awaited, so the command returns while the stop is
                // still running.
                this.StopAsync().ConfigureAwait(false);
            }, false));
        }
    }

    public RelayCommand StopEnhanceCmd
    {
        get
        {
            return this.stopEnhanceCmd ?? (this.stopEnhanceCmd = new RelayCommand(delegate ()
            {
                this.ImageEnhancementService.StopEnhance();
            }, false));
        }
    }

    public RelayCommand ToggleIsPreviewingCmd
    {
        get
        {
            return toggleIsPreviewingCmd ?? (toggleIsPreviewingCmd = new RelayCommand(delegate ()
            {
                this.SetPreviewIsEnabled(!this.isPreviewing);
            }, false));
        }
    }

    public void FullScreen()
    {
        this.FullScreen(new OutputWindow());
    }

    /// <summary>
    /// The window is shown maximized on the dispatcher first and is moved to the named screen after
    /// Invoke returns.
    /// </summary>
    public void FullScreen(string screenName)
    {
        this.FullScreen(new OutputWindow());
        fullScreenWindow.MoveToScreen(screenName);
    }

    public string GetFullScreenDisplayName()
    {
        // Returns an empty string until a full-screen window has been opened.
        return fullScreenWindow?.MyScreen ?? string.Empty;
    }

    public IMObject GetMObject()
    {
        // previewInput is assigned only by StartPreview, so before any start this throws
        // NullReferenceException.
        return this.previewInput.GetMObject();
    }

    public IPreviewInput GetStartedInput()
    {
        // Returns the first input whose IsStarted is true; a null IsStarted counts as false, and
        // the result is null when no input is running.
        return this.Inputs.FirstOrDefault((IPreviewInput i) => i.IsStarted ?? false);
    }

    public void RefreshPreview()
    {
        lock (surfaceSync)
        {
            // With no saved surface there is nothing to rebind, and PreviewSource is left
            // unchanged.
            if (pSavedSurfaceIUnk == IntPtr.Zero)
            {
                return;
            }

            previewImage.Lock();

            try
            {
                // Clearing the back buffer first makes the image drop its old binding before it
                // takes the same saved surface again.
                previewImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero, IsSoftwareFallbackEnabled);
                previewImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, pSavedSurfaceIUnk, IsSoftwareFallbackEnabled);
            }
            finally
            {
                previewImage.Unlock();
            }
        }

        // Publishes the rebound image to bindings; this is reached only when a surface was
        // rebound.
        previewSource = previewImage;
        RaisePropertyChanged("PreviewSource");
    }

    public Task StartAsync()
    {
        // Restarts preview on the last recorded input; the start itself is not awaited, so the
        // returned Task is already complete.
        StartPreview(previewInput);
        return Task.CompletedTask;
    }

    public Task StopAsync()
    {
        return StopCoreAsync();
    }

    public byte[] TakeFramegrab(ImageFileTypes type = ImageFileTypes.PNG)
    {
        // JPG maps to JPEG encoding, and every other type maps to PNG.
        var format = type == ImageFileTypes.JPG ? ImageFormat.Jpeg : ImageFormat.Png;
        previewInput.GetMObject().ObjectFrameGet(out var frame, string.Empty);

        // The frame is converted to a Bitmap and encoded into memory; the frame and its COM
        // wrapper are released only after the bytes are copied out.
        using var image = MedialooksFrameConverter.MFrame2Bitmap(ref frame);
        using var stream = new MemoryStream();
        image.Save(stream, format);
        var bytes = stream.ToArray();
        frame.FrameRelease();
        Marshal.ReleaseComObject(frame);
        return bytes;
    }

    public Task<byte[]> TakeFramegrabAsync()
    {
        // Runs the grab on a thread-pool thread, so the caller's thread is not blocked by
        // conversion and encoding.
        return Task.Run(() => this.TakeFramegrab(ImageFileTypes.PNG));
    }

    public Task<byte[]> TakeFramegrabAsync(ImageFileTypes type)
    {
        return Task.Run(() => this.TakeFramegrab(type));
    }

    public async Task<bool> TakeFramegrabAsync(string path)
    {
        // Grabs from the input's media object, as the other grabs do; with no input it returns false.
        return await TakeFramegrabAsync(path, previewInput?.GetMObject());
    }

    public async Task<bool> TakeFramegrabAsync(
        string path,
        IMObject captureObject)
    {
        // Any exception, including a null captureObject or a failed save, turns into false; the
        // exception details are dropped.
        return await Task.Run(() =>
        {
            try
            {
                captureObject.ObjectFrameGet(out var frame, string.Empty);
                try
                {
                    frame.FrameVideoSaveToFile(path);
                }
                finally
                {
                    // Released when the save fails too.
                    frame.FrameRelease();
                    Marshal.ReleaseComObject(frame);
                }
                return true;
            }
            catch
            {
                return false;
            }
        });
    }

    private void FullScreen(OutputWindow window)
    {
        // All window work runs on the dispatcher, because the window is a WPF object. Each call
        // replaces fullScreenWindow and hooks UserClosed on the new window, so closing it resets
        // IsFullScreen and raises the change.
        dispatcher.Invoke(() =>
                {
                    fullScreenWindow = window;
                    fullScreenWindow.DataContext = this;
                    this.fullScreenWindow.Show();
                    this.fullScreenWindow.WindowState = WindowState.Maximized;
                    this.fullScreenWindow.UserClosed += delegate (object s, EventArgs e)
                    {
                        this.IsFullScreen = false;
                        this.IsFullScreenChanged?.Invoke(this, this.IsFullScreen);
                    };
                    this.IsFullScreen = true;
                    this.IsFullScreenChanged?.Invoke(this, this.IsFullScreen);
                });
    }

    private void Input_IsStartedChanged(object sender, bool? e)
    {
        var input = sender as IPreviewInput;

        // A started input always becomes the previewed one, even when a different input was being
        // previewed.
        if (e.GetValueOrDefault())
        {
            this.StartPreview(input);
            this.signalDropped = false;
            return;
        }
        // A stop from any input other than the one being previewed is ignored.
        if (input == this.previewInput)
        {
            // MPLink is skipped here because its Stopping event already runs StopCoreAsync; the
            // stop is not awaited, so the event below fires before the stop completes.
            if (input is not MPLink)
            {
                this.StopCoreAsync();
            }
            this.InputIsStartedChanged?.Invoke(this, e);
        }
    }

    private async Task StreamInput_Connected(object sender, EventArgs e)
    {
        var input = sender as IPreviewInput;

        // After a drop, the old session is stopped first so that the restart binds to the
        // reconnected stream; only the preview object is stopped, and the saved surface is kept.
        if (signalDropped)
        {
            await Preview.StopAsync();
        }

        this.signalDropped = false;
        StartPreview(input);
    }

    private void StreamInput_Disconnected(object sender, EventArgs e)
    {
        this.signalDropped = true;
    }

    private void MPreview_OnEvent(
        string bsChannelID,
        string bsEventName,
        string bsEventParam,
        object pEventObject)
    {
        if (bsEventName == "wpf_nextframe")
        {
            var success = true;

            // 親ウインドウが存在しない場合、時間が経過してからpEventObjectを触ると
            // "Error reading managed object from raw data: Unhandled Exception: System.AccessViolationException:
            // Attempted to read or write protected memory.This is often an indication that other memory is corrupt."
            // というエラーが出ることがあるので、一番最初にIUnknownを取得する。
            var intPtrIUnknownNewFrame = Marshal.GetIUnknownForObject(pEventObject);

            // GetIUnknownForObject returns a pointer that carries its own reference, and that
            // reference is released at the end whatever happens.
            if (intPtrIUnknownNewFrame != IntPtr.Zero)
            {
                var bFlagSurfaceWasChanged = false;

                lock (surfaceSync)
                {
                    // Example: the first frame brings surface A, so saved = A plus one AddRef.
                    // Further frames of A only release their temporary reference. A frame with
                    // surface B releases A's saved reference, then saves and AddRefs B.
                    if (intPtrIUnknownNewFrame != this.pSavedSurfaceIUnk)
                    {
                        if (this.pSavedSurfaceIUnk != IntPtr.Zero)
                        {
                            Marshal.Release(this.pSavedSurfaceIUnk);
                            this.pSavedSurfaceIUnk = IntPtr.Zero;
                        }

                        this.pSavedSurfaceIUnk = intPtrIUnknownNewFrame;
                        // intPtrIUnknownNewFrame参照をキープするためにAddRef()してやる。
                        Marshal.AddRef(this.pSavedSurfaceIUnk);

                        bFlagSurfaceWasChanged = true;
                    }
                }

                if (bFlagSurfaceWasChanged)
                {
                    // 新しく受け取ったフレームで前回保存したフレームと異なっている場合、
                    // PInvoke呼出によりセットバックバッファする。
                    try
                    {
                        // The image can be locked only on its own thread, as in StopCoreAsync.
                        dispatcher.Invoke(RefreshPreview);
                    }
                    catch (Exception)
                    {
                        // Dropping the saved surface means that the next frame's pointer differs
                        // from zero, so that frame tries the rebind again; the dirty marking is
                        // skipped for this frame.
                        ReleaseSavedSurface();
                        success = false;
                    }
                }

                Marshal.Release(intPtrIUnknownNewFrame);
            }

            // The event object's runtime wrapper is released on every frame event, including those
            // whose surface did not change.
            Marshal.ReleaseComObject(pEventObject);

            if (!success)
            {
                return;
            }

            // Marked dirty on the image's own thread too; a failure still logs and skips the frame.
            dispatcher.Invoke(() =>
            {
                lock (surfaceSync)
                {
                    try
                    {
                        previewImage.Lock();
                    }
                    catch (Exception e)
                    {
                        EventLogService.WriteEntry(nameof(PreviewVM), e.ToString(), EventLogEntryType.Error, 1);
                        return;
                    }

                    try
                    {
                        // Marks the full image size dirty, so the whole surface is redrawn.
                        previewImage.AddDirtyRect(new Int32Rect(0, 0, previewImage.PixelWidth, previewImage.PixelHeight));
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // If marking dirty fails, the saved surface is bound again while the
                            // image stays locked; if that also fails, the code logs, unlocks and
                            // returns early.
                            previewImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, pSavedSurfaceIUnk, IsSoftwareFallbackEnabled);
                        }
                        catch (Exception e)
                        {
                            EventLogService.WriteEntry(nameof(PreviewVM), e.ToString(), EventLogEntryType.Error, 1);
                            previewImage.Unlock();
                            return;
                        }
                    }

                    previewImage.Unlock();
                }
            });

            if (!this.isPreviewing)
            {
                // a surface may arrive while preview is being disabled on another thread, so send
                // enable=false again or surfaces will keep arriving
                SetPreviewIsEnabledOnMObject();
            }
        }
    }

    /// <summary>
    /// A null state counts as stopped. InputIsStartedChanged is raised on every call, even when
    /// IsStarted did not change.
    /// </summary>
    private void Preview_IsStartedChanged(object sender, bool? e)
    {
        this.IsStarted = e.GetValueOrDefault();
        InputIsStartedChanged?.Invoke(this, this.IsStarted);

        if (this.IsStarted)
        {
            dispatcher.Invoke(() => this.ShowCurrentInputVisibilities());
        }
        else
        {
            dispatcher.Invoke(() => this.ShowDefaultVisibilities());
        }
    }

    private void PreviewSource_IsFrontBufferAvailableChanged(
        object sender,
        DependencyPropertyChangedEventArgs e)
    {
        // Only the return of the front buffer acts, by rebinding the saved surface; a change to
        // false is ignored.
        if ((bool)e.NewValue == true)
        {
            dispatcher.Invoke(RefreshPreview);
        }
    }

    private void SetPreviewIsEnabled(bool value)
    {
        // The flag is stored first, because MPreview_OnEvent reads it to decide whether to send
        // the disable again.
        isPreviewing = value;
        SetPreviewIsEnabledOnMObject();
    }

    private void SetPreviewIsEnabledOnMObject()
    {
        int value = isPreviewing ? 1 : 0;
        // Sends the flag to the preview object as 1 for true or 0 for false.
        this.Preview.PreviewEnable(string.Empty, 0, value);
    }

    private void StartPreview(IPreviewInput input)
    {
        // The input is recorded before starting, so that frame grabs, GetMObject and later stops
        // refer to it; the start Task is not awaited.
        this.previewInput = input;
        this.Preview.StartAsync(input.GetMObject());
    }

    private void ClearSurface()
    {
        lock (surfaceSync)
        {
            previewImage.Lock();

            try
            {
                // The back buffer is detached before the pointer is released, so the image never
                // holds a surface whose reference has been dropped.
                previewImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero, IsSoftwareFallbackEnabled);
            }
            finally
            {
                previewImage.Unlock();
            }

            // The nested lock is taken on the same thread, and Monitor locks allow this re-entry.
            ReleaseSavedSurface();
        }
    }

    private void ReleaseSavedSurface()
    {
        lock (surfaceSync)
        {
            // Returns at once if nothing is saved, so repeated calls do nothing.
            if (pSavedSurfaceIUnk == IntPtr.Zero)
            {
                return;
            }

            Marshal.Release(pSavedSurfaceIUnk);
            pSavedSurfaceIUnk = IntPtr.Zero;
        }
    }

    private async Task StopCoreAsync()
    {
        // ConfigureAwait(false) can resume on a pool thread, which is why ClearSurface is sent
        // through the dispatcher.
        await this.Preview.StopAsync().ConfigureAwait(false);
        dispatcher.Invoke(ClearSurface);
    }
}
