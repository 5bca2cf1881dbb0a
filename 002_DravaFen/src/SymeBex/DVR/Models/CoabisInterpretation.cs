/*
 * Turns text command lines into actions on a picture taker and two recorders, one for recordings
 * and one for anomaly clips. InterpretAsync splits a line into a command, an argument and a value,
 * then acts on them. It answers with a status built from the main recorder's state and the last
 * anomaly status, or with a queried setting. Stills path and prefix are kept in fields and written
 * into the picture taker's path template, while recording settings go straight to the main
 * recorder.
 */
using System;
using System.Collections.Generic;

using DravaFen.Features.Stills;
using DravaFen.Features.Recording;

namespace SymeBex.DVR.Models;

public class CoabisInterpretation
{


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

    private readonly PictureTakingVM pictureTakingVM;
    private readonly SoldeNiaRecorder recorder;
    /// <summary>
    /// A second recorder of the same type, held apart from the recorder. Both fields are
    /// readonly, so they are fixed after construction.
    /// </summary>
    private readonly SoldeNiaRecorder anomalyRecorder;

    /// <summary>
    /// Only lines whose first word, lowercased, is in this list are handled. Any other word,
    /// including defined constants such as open or load, makes InterpretAsync answer null.
    /// </summary>
    private readonly List<String> soldeNiaCommands;

    public string AnomalyStatus { get; private set; }

    private const string TimeTemplate = "${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}";
    private string storePath = string.Empty;
    private string storePrefix = string.Empty;

    /// <summary>
    /// Stills go to the picture taker; recordings to the recorder, anomaly clips to the second one.
    /// </summary>
    public CoabisInterpretation(PictureTakingVM pictureTakingVM, SoldeNiaRecorder recorder, SoldeNiaRecorder anomalyRecorder)
    {
        this.pictureTakingVM = pictureTakingVM;
        this.recorder = recorder;
        this.anomalyRecorder = anomalyRecorder;
        // Anomaly clips go where the recordings go.
        anomalyRecorder.Directory = recorder.Directory;
        recorder.DirectoryChanged += (s, directory) => anomalyRecorder.Directory = directory;
        soldeNiaCommands = [still, take_still, record, start_recording, stop_recording, clipstart, clipstop, clipstatus, anom, set, get, status, update_status];
    }

    /// <summary>
    /// Carries out one command line ("record", "set store_path D:/stills", "anom open"...) and
    /// answers with the status, or with the value asked for; null for a line that is no command; a
    /// command that fails answers why.
    /// </summary>
    public async Task<string> InterpretAsync(string line)
    {
        try
        {
            return await CarryAsync(line);
        }
        catch (Exception e)
        {
            // Any failure becomes the answer text, so a caller sees the exception message where a
            // status would be.
            return e.Message;
        }
    }

    private async Task<string> CarryAsync(string line)
    {
        // Splits into at most three parts. "set store_path D:\My Stills" keeps "D:\My Stills"
        // whole as the third word, with its spaces and case, while only the command and setting
        // name are lowercased below.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // An empty or blank line gives an empty command, which is not in the list and so answers
        // null.
        string command = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
        string argument = words.Length > 1 ? words[1].ToLowerInvariant() : null;
        if (!soldeNiaCommands.Contains(command))
        {
            return null;
        }
        switch (command)
        {
            case still:
            case take_still:
                await pictureTakingVM.TakePictureAsync(false, false);
                break;
            // Must come before the plain record case: "record stop" stops, while "record" alone or
            // with any other argument starts.
            case record when argument == stop:
            case stop_recording:
                recorder.StopRecording();
                break;
            case record:
            case start_recording:
                recorder.StartRecording();
                break;
            case clipstart:
                anomalyRecorder.StartRecording();
                break;
            case clipstop:
                anomalyRecorder.StopRecording();
                break;
            case clipstatus:
                // Answers only the anomaly recorder's state, as record or stop, without the
                // anomaly status.
                return anomalyRecorder.IsRecording ? record : stop;
            case anom:
                // Any argument is stored, so "anom minor" sets the status to minor without
                // starting or stopping anything. "anom" alone keeps the previous status.
                AnomalyStatus = argument ?? AnomalyStatus;
                if (argument == open)
                {
                    anomalyRecorder.StartRecording();
                }
                else if (argument == close)
                {
                    anomalyRecorder.StopRecording();
                }
                break;
            // A set line without a value skips every case and just answers the status.
            case set when words.Length == 3:
                Set(argument, words[2]);
                break;
            case get:
                return Get(argument);
        }
        return Status();
    }

    private void Set(string name, string value)
    {
        switch (name)
        {
            case recording_path:
                recorder.Directory = new System.IO.DirectoryInfo(value);
                break;
            case recording_prefix:
                // The stored template includes the time part, so get recording_prefix answers the
                // prefix plus TimeTemplate, unlike get store_prefix.
                recorder.FilenameTemplate = value + TimeTemplate;
                break;
            case store_path:
                storePath = value;
                break;
            case store_prefix:
                storePrefix = value;
                break;
        }
        // Rebuilt from both fields. For example, store_path D:\stills and store_prefix cam1 give
        // D:\stills\cam1${yyyy}${MM}${dd}${HH}${mm}${ss}${fff}.jpg. With store_path still empty,
        // the result is a bare file name. Other names leave the template alone, and an unknown
        // name changes nothing.
        if (name is store_path or store_prefix)
        {
            pictureTakingVM.PicturePathService.PathTemplate = System.IO.Path.Combine(storePath, storePrefix + TimeTemplate) + ".jpg";
        }
    }

    /// <summary>
    /// An unknown or missing name answers the status. recording_path answers null when the recorder
    /// has no directory.
    /// </summary>
    private string Get(string name) => name switch
    {
        recording_path => recorder.Directory?.FullName,
        recording_prefix => recorder.FilenameTemplate,
        store_path => storePath,
        store_prefix => storePrefix,
        _ => Status()
    };

    /// <summary>
    /// Whether the recorder is recording, then the anomaly status.
    /// </summary>
    private string Status() => $"{(recorder.IsRecording ? record : stop)} {AnomalyStatus}".Trim();
}
