using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Edge;
using DravaFen.Features.Recording;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.VideoOutput;
using DravaFen.Services;
using DravaFen.Tests.Outputs;
using DravaFen.Tests.Stills;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.TimeSource;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using Xunit;

namespace DravaFen.Tests.Start;

/// <summary>
/// The saved settings at the next start: the locator restores them first (RestoreSettings, the first line
/// of its constructor), and each setting made later as Keep joins it, before the start reads them. The
/// settings whose classes name WPF types (the network, presentation and Edge inputs) can't be read here.
/// </summary>
public sealed class SavedSettingsTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// The settings as the locator makes them, after the global settings and the proxy.
    /// </summary>
    private static (ISetting, int)[] ChannelSettings(out AudioInputVM audio, out AudioRecordingService audioFile, out EdgeServerVM edgeServer, out EdgeOutputVM edgeOutput, out VideoOutputVM card)
    {
        var dispatcher = new InlineDispatcher();
        var model = new EdgeServerModel();
        var sources = new EdgeSourcesService(dispatcher, []);
        var link = new MPLink();
        var streamers = new ISoldeNiaStream[] { new SRTStreamer() };
        var clock = new StillsTests.Clock(() => DateTimeOffset.Now);
        var names = new PathParsingService(1, "video", () => "Channel 1", clock, null, null);
        audio = new AudioInputVM(new FenreRiaSource());
        audioFile = new AudioRecordingService(audio.SelectedAudioInput, new SoldeNiaRecorder(1, [link], names, names), clock);
        edgeServer = new EdgeServerVM(sources, model, dispatcher, null);
        edgeOutput = new EdgeOutputVM(new EdgeOutputService(model, streamers, new VideoScalingService(), new EdgeDataOutputService(() => sources.GetHubConnection(), new DataRelayService())), streamers, null, dispatcher) { SelectedInput = link };
        card = new VideoOutputVM(new SoldeNiaPreview(), null);
        return [(audio, 0), (edgeServer, 0), (edgeOutput, 1), (new RTSPOutputVM([link], new VideoScalingService()), 1), (card, 1), (audioFile, 1)];
    }

    [Fact]
    public void EverySavedSetting_IsBackBeforeTheStartReadsIt_WithNoApplySettingsError()
    {
        var saved = new SettingsService();
        var global = new GlobalSettingsVM(new TimedSettingsService(new JSONFileCRUD(folder), saved, TimeSpan.FromHours(1))) { TimeSourceType = "Nexus", DefaultVideoSettingsProfile = "Dive" };
        saved.Add(global);
        var made = ChannelSettings(out var audio, out var audioFile, out var edgeServer, out var edgeOutput, out var card);
        foreach ((ISetting setting, int id) in made)
        {
            PrimaryKeyAttribute.SetKey(setting, id);
            saved.Add(setting);
        }
        audio.Input = "Line 1";
        audio.AudioGain = 7;
        audioFile.IsEnabled = true;
        edgeServer.Address = "127.0.0.1:7000";
        edgeOutput.BitRate = 2500;
        edgeOutput.Resolution = new Size(1280, 720);
        card.Output = "Card 2";
        new TimedSettingsService(new JSONFileCRUD(folder), saved, TimeSpan.FromHours(1)).Save();

        var settings = new SettingsService();
        var timed = new TimedSettingsService(new JSONFileCRUD(folder), settings, TimeSpan.FromHours(1));
        var errors = new List<string>();
        timed.ApplySettingsError += (s, message) => errors.Add(message);
        SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.Register(() => settings);
        SoldeNia.Core.Desktop.IOC.SimpleIoc.Default.Register(() => timed);
        var locator = (ViewModelLocator)RuntimeHelpers.GetUninitializedObject(typeof(ViewModelLocator));
        typeof(ViewModelLocator).GetField("ioc", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(locator, SoldeNia.Core.Desktop.IOC.SimpleIoc.Default);
        typeof(ViewModelLocator).GetMethod("RestoreSettings", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(locator, null);

        // Read next at ViewModelLocator.cs (the Nexus listener and the main output's profile).
        Assert.Equal("Nexus", locator.GlobalSettingsVM.TimeSourceType);
        Assert.Equal("Dive", locator.GlobalSettingsVM.DefaultVideoSettingsProfile);
        made = ChannelSettings(out audio, out audioFile, out edgeServer, out edgeOutput, out card);
        foreach ((ISetting setting, int id) in made)
        {
            typeof(ViewModelLocator).GetMethod("Keep", BindingFlags.NonPublic | BindingFlags.Instance)!.MakeGenericMethod(setting.GetType()).Invoke(locator, [setting, id]);
        }

        Assert.Empty(errors);
        Assert.Equal(("Line 1", 7), (audio.Input, audio.AudioGain));
        audio.SelectedAudioInput.DeviceGet("audio", out string device, out _);
        Assert.Equal("Line 1", device);
        Assert.True(audioFile.IsEnabled);
        Assert.Equal("127.0.0.1:7000", edgeServer.Address);
        Assert.Equal((2500, new Size(1280, 720)), (edgeOutput.BitRate, edgeOutput.Resolution));
        Assert.Equal("Card 2", card.Output);
    }

    public void Dispose() => Directory.Delete(folder, true);
}
