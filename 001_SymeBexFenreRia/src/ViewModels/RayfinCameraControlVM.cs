/*
 * Wraps one camera and works out its RTSP address. A camera whose name contains "rayfin", in any
 * letter case, gets a fixed address built from its IP address, without any query. Other cameras
 * are queried through the grabber with the stored user name and password, and IsFetchingAddress is
 * set while the query runs.
 */
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.ViewModels;

public class RayfinCameraControlVM : GalaSoft.MvvmLight.ObservableObject, IRTSPCamera
{
    private readonly IRTSPGrabber rtspGrabber;
    private RayfinCamera camera;
    private bool isFetchingAddress;
    private bool isUpdating;
    private string password;
    private Uri rtspAddress;
    private string username;

    public RayfinCameraControlVM(RayfinCamera camera, IRTSPGrabber rtspGrabber)
    {
        this.Camera = camera;
        this.rtspGrabber = rtspGrabber;
    }

    public RayfinCamera Camera
    {
        get
        {
            return this.camera;
        }

        set
        {
            this.Set<RayfinCamera>("Camera", ref this.camera, value);
        }
    }

    public bool IsFetchingAddress
    {
        get
        {
            return this.isFetchingAddress;
        }

        set
        {
            this.Set<bool>("IsFetchingAddress", ref this.isFetchingAddress, value);
        }
    }

    public bool IsUpdating
    {
        get
        {
            return this.isUpdating;
        }

        set
        {
            this.Set<bool>("IsUpdating", ref this.isUpdating, value);
        }
    }

    public string Password
    {
        get
        {
            return this.password;
        }

        set
        {
            this.Set<string>("Password", ref this.password, value);
        }
    }

    public Uri RTSPAddress
    {
        get
        {
            return this.rtspAddress;
        }

        private set
        {
            this.Set<Uri>("RTSPAddress", ref this.rtspAddress, value);
        }
    }

    public string Username
    {
        get
        {
            return this.username;
        }

        set
        {
            this.Set<string>("Username", ref this.username, value);
        }
    }

    public async Task<Uri> GetRTSPAddress()
    {
        // This path returns the fixed address on port 5540 with path ch0, but it neither sets
        // RTSPAddress nor touches IsFetchingAddress.
        if (this.Camera.CameraName.ToLower().Contains("rayfin"))
        {
            return new Uri("rtsp://" + this.Camera.IPAddress + ":5540/ch0");
        }

        this.IsFetchingAddress = true;
        // Because of ConfigureAwait(false), the property changes that follow may be raised on a
        // thread-pool thread.
        var uri = await this.rtspGrabber.GetRTSPUriAsync(
            this.username,
            this.password,
            this.Camera.IPAddress).ConfigureAwait(false);

        // A null result keeps the earlier RTSPAddress, but null is still returned to the caller.
        if (uri != null)
        {
            this.RTSPAddress = uri;
        }

        this.IsFetchingAddress = false;
        return uri;
    }

    public void SetIsUpdateAvailable(bool isUpdateAvailable)
    {
        this.Camera.IsUpdateAvailable = isUpdateAvailable;
        // The Camera reference itself does not change, so Set would not raise a notification; the
        // change is raised by hand so that bindings reread the flag.
        RaisePropertyChanged("Camera");
    }
}
