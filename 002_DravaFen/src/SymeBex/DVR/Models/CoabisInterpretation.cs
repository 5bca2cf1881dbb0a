using System;
using System.Collections.Generic;

using DravaFen.Features.Stills;
using DravaFen.Features.Recording;

namespace SymeBex.DVR.Models;

public class CoabisInterpretation
{


    /// <summary>
    /// Each constant holds its own name as text. Editing a value changes the command word while the
    /// identifier stays the same, so values must stay in step with the commands sent.
    /// </summary>
    private const string a = "a";
    private const string anom = "anom";
    private const string clipstart = "clipstart";
    private const string clipstatus = "clipstatus";
    private const string clipstop = "clipstop";
    private const string close = "close";
    private const string get = "get";
    private const string load = "load";
    private const string open = "open";
    private const string record = "record";
    private const string recording_path = "recording_path";
    private const string recording_prefix = "recording_prefix";
    private const string save = "save";
    private const string set = "set";
    private const string start_recording = "start_recording";
    private const string status = "status";
    private const string still = "still";
    private const string stop = "stop";
    private const string stop_recording = "stop_recording";
    private const string store_path = "store_path";
    private const string store_prefix = "store_prefix";
    private const string take_still = "take_still";
    private const string update_status = "update_status";

    private readonly PictureTakingVM framegrabClass;
    private readonly SoldeNiaRecorder recordingClass;
    /// <summary>
    /// A second recorder of the same type, held apart from recordingClass. Both fields are
    /// readonly, so they are fixed after construction.
    /// </summary>
    private readonly SoldeNiaRecorder anomRecording;

    private readonly List<String> soldeNiaCommands;

    /// <summary>
    /// Only this class can set this value; outside code can only read it.
    /// </summary>
    public string AnomalyStatus { get; private set; }
}
