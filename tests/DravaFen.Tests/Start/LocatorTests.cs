/*
 * Tests the locator's time source on an uninitialized locator, with the settings service and data
 * input collection set into its private fields by reflection. Falling back gives the local clock.
 * Selecting the GPS listener as the data time input, with the zone taken from GPS, then makes the
 * time follow the time in a sentence sent to it over UDP.
 */
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using DravaFen.Features.Data;
using DravaFen.Tests.Outputs;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.TimeSource;
using Xunit;

namespace DravaFen.Tests.Start;

/// <summary>
/// The locator's own part, on a locator whose constructor (which titles and shows the main window,
/// WPF) has not run: the fields its part reads are set as the constructor has them by then.
/// </summary>
public sealed class LocatorTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// GetUninitializedObject skips the constructor, so every field the tested code reads must be
    /// set through Set first.
    /// </summary>
    private readonly ViewModelLocator locator = (ViewModelLocator)RuntimeHelpers.GetUninitializedObject(typeof(ViewModelLocator));

    [Fact]
    public async Task TheProgramsTimeIsTheGpsTimeOfTheDataTimeInput_ElseTheClock()
    {
        using var gps = new SubCUDPListener(0);
        var inputs = new DataIOCollectionVM(new JSONFileCRUD(folder), new DataSelectionVM(), new DataSelectionVM()) { gps };
        Set("settings", new SettingsService());
        Set("dataIOCollectionVM", inputs);
        typeof(ViewModelLocator).GetMethod("FallBackToDelayTimeSource", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(locator, null);
        var time = (ITimeSourceService)typeof(ViewModelLocator).GetField("timeSource", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(locator)!;
        // The window of five seconds either side of the wall clock identifies the fallback clock.
        Assert.InRange(time.Now(), DateTimeOffset.Now.AddSeconds(-5), DateTimeOffset.Now.AddSeconds(5));

        locator.DataTimeSourceVM.Zone = DataTimeSourceVM.TargetZone.FromGPS;
        locator.DataTimeSourceVM.SelectionChanged(new[] { gps }, Array.Empty<object>());
        using var client = new UdpClient();
        // The sentence goes to the port the listener reports, so no fixed port is needed.
        await client.SendAsync(Encoding.UTF8.GetBytes("$GPZDA,2031-05-06T07:08:27Z"), "127.0.0.1", gps.ListeningPort);

        // Polls until the year from the sentence, 2031, shows in the program's time.
        await EdgeOutputTests.Until(() => time.Now().Year == 2031);
        Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), time.Now().UtcDateTime, TimeSpan.FromSeconds(5));
    }

    /// <summary>
    /// Throws a NullReferenceException if the private field is renamed, because GetField then
    /// returns null.
    /// </summary>
    private void Set(string field, object value) => typeof(ViewModelLocator).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(locator, value);

    public void Dispose() => Directory.Delete(folder, true);
}
