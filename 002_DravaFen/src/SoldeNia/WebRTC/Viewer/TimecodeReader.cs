using MPLATFORMLib;
using SoldeNia.WPF.Shared.TimeSource;

using System;

namespace SoldeNia.WebRTC.Viewer;

public class TimecodeReader : GalaSoft.MvvmLight.ObservableObject, ITimeSourceService
{
    private readonly MLiveClass mLiveClass;

    private bool isStarted;
    private DateTimeOffset timecode;

    public DateTimeOffset Timecode => timecode;

    public void Start()
    {
        isStarted = true;
    }

    /// <summary>
    /// Returns the stored timecode, not the system clock. Start and Stop only toggle isStarted.
    /// </summary>
    public DateTimeOffset Now() => Timecode;
    public void Stop()
    {
        isStarted = false;
    }
}
