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

    /// <summary>
    /// Reads the timecode of a live source of its own.
    /// </summary>
    public TimecodeReader()
        : this(new MLiveClass())
    {
    }

    public TimecodeReader(MLiveClass mLiveClass)
    {
        this.mLiveClass = mLiveClass;
    }

    public void Start()
    {
        isStarted = true;
    }

    /// <summary>
    /// The live source's timecode, today, not the system clock: read from its current frame while
    /// started, else the timecode read last.
    /// </summary>
    public DateTimeOffset Now() => isStarted ? ReadTimecode() : Timecode;

    private DateTimeOffset ReadTimecode()
    {
        mLiveClass.ObjectFrameGet(out MFrame frame, "");
        frame.FrameTimeGet(out M_TIME time);
        frame.FrameRelease();
        M_TIMECODE tc = time.tcFrame;
        timecode = new DateTimeOffset(DateTime.Today.Add(new TimeSpan(0, tc.nHours, tc.nMinutes, tc.nSeconds, tc.nFrames * 40)));
        RaisePropertyChanged(nameof(Timecode));
        return timecode;
    }
    public void Stop()
    {
        isStarted = false;
    }
}
