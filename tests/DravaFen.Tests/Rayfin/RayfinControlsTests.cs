/*
 * Drives each control group of a connected camera service, from lamp and laser through IMU, aux,
 * expansion, white balance, network, clock and video output to a two-camera fan-out, checking what
 * reaches the camera device and what the view models read back. Every service comes from Connect,
 * which also records its address so Dispose can null each one.
 */
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Rayfin;
using SoldeNia.WPF.Infrastructure.Communication;
using Stubs.Rayfin;
using SymeBex.Enums;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using Xunit;

namespace DravaFen.Tests.Rayfin;

/// <summary>Each control of a camera's RayfinService sends to the camera stand-in and shows what it then reports.</summary>
public sealed class RayfinControlsTests : IDisposable
{
    /// <summary>
    /// Its indexer holds each setting as a string by name; one never written reads null.
    /// </summary>
    private readonly RayfinCameraDevice camera = new("SoldeNia Rayfin #8 v2.1", discoverable: false);
    /// <summary>
    /// Filled by Connect, the second camera's address included.
    /// </summary>
    private readonly List<RayfinIPService> addresses = [];

    /// <summary>With no address, the polls that go on call nothing.</summary>
    public void Dispose()
    {
        addresses.ForEach(a => a.IPAddress = null);
        camera.Dispose();
    }

    [Fact]
    public async Task TheLampGoesOnAndOffAndABrightnessStepIsSent()
    {
        var led = (await Connect()).LEDSettings;
        var changed = new System.Collections.Concurrent.ConcurrentBag<string>();
        // Collects every property name raised; the superset check passes when both brightness
        // names are among them.
        led.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        led.SetLampBrightness.Execute("50");
        led.SetStrobeBrightness.Execute("50");
        Assert.Superset(new HashSet<string> { nameof(led.LampBrightness), nameof(led.StrobeBrightness) }, changed.ToHashSet());
        // From 50, one step up and a set with the result leaves 55 on the camera, so a step is 5.
        led.LampBrightnessUpCmd.Execute(null);
        led.SetLampBrightness.Execute(led.LampBrightness.ToString());
        Assert.Equal("55", camera["LampBrightness"]);

        led.SetLampCmd.Execute(true);
        Assert.True(led.LampIsOn);
        led.SetLampCmd.Execute(false);
        Assert.Equal("false", camera["LampIsOn"]);
        // Changed on the camera side, the brightness must reach the view model with no command,
        // the lamp staying off.
        camera["LampBrightness"] = "70";
        await Wait.Until(() => led.LampBrightness == 70 && !led.LampIsOn);
    }

    [Fact]
    public async Task TheChannelSelectingAnInputOtherThanTheRayfin_SwitchesTheStrobeOff()
    {
        // On before connecting, so IsStrobeEnabled has to come from what the service reads.
        camera["StrobeIsOn"] = "true";
        var service = await Connect();
        var monitor = new InputMonitorService();
        _ = new StrobeDisableService(monitor, service.LEDSettings);
        await Wait.Until(() => service.LEDSettings.IsStrobeEnabled);

        // Selecting the camera's own input leaves the strobe on; any other input writes false.
        monitor.SelectInput(service.RayfinInput);
        Assert.Equal("true", camera["StrobeIsOn"]);
        monitor.SelectInput(new MPLinkInputVM(new MPLink(), null, null));
        Assert.Equal("false", camera["StrobeIsOn"]);
    }

    [Fact]
    public async Task TheLaserTogglesAndTheMantaRayMountingIsReported()
    {
        var laser = (await Connect()).LaserSettings;
        laser.ToggleLaserCmd.Execute(true);
        Assert.True(laser.LaserIsOn);
        Assert.Equal("true", camera["LaserIsOn"]);

        laser.MantaRayInvertCmd.Execute("V");
        camera["LaserIsOn"] = "false";
        await Wait.Until(() => laser.IsInverted && !laser.LaserIsOn);
    }

    [Fact]
    public async Task UncheckingTheDepthSwitchesOffWhatWasOnUntilItIsCheckedAgain()
    {
        var service = await Connect();
        service.LEDSettings.SetStrobeBrightness.Execute("50");
        service.LEDSettings.SetStrobeCmd.Execute(true);
        service.FunctionalSafety.IsDepthChecked = true;

        // Unchecking writes false for the strobe and nothing for the lamp, which was never on.
        service.FunctionalSafety.IsDepthChecked = false;
        Assert.Equal(("false", null), (camera["StrobeIsOn"], camera["LampIsOn"]));
        // Checking again restores only what was on before: the strobe.
        service.FunctionalSafety.IsDepthChecked = true;
        Assert.Equal(("true", null), (camera["StrobeIsOn"], camera["LampIsOn"]));
    }

    [Fact]
    public async Task TheIMUTurnsVerticalThenHorizontalIsZeroedAndReset()
    {
        // Unit IDs 1 and 2 match the Imu1 and Imu2 offsets checked below.
        camera["ConnectedUnits"] = """{"a":{"ID":1},"b":{"ID":2}}""";
        var service = await Connect();
        var imu = service.IMUVM;
        await Wait.Until(() => service.RestHelper.ConnectedUnits.Count == 2);

        // Both tilt offsets hold 90 when Execute returns; the image flip arrives later, so it is
        // awaited.
        imu.VerticalCmd.Execute(null);
        Assert.False(imu.IsHorizontalOrientation);
        Assert.Equal(("90", "90"), (camera["Imu1TiltOffset"], camera["Imu2TiltOffset"]));
        await Wait.Until(() => camera["ImageFlip"] == "90");
        // Horizontal writes 0 to tilt and roll offsets and leaves VerticalCmd executable.
        imu.HorizontalCmd.Execute(null);
        Assert.True(imu.IsHorizontalOrientation && imu.VerticalCmd.CanExecute(null));
        Assert.Equal(("0", "0"), (camera["Imu2TiltOffset"], camera["ImuRollOffset"]));

        // With IMUZero at 5, zeroing leaves the configuration [0,0,5]; the reset shows as debug
        // text naming IMU 1.
        imu.IMUZero = "5";
        imu.IMUZeroCmd.Execute(null);
        imu.ResetIMUCmd.Execute(null);
        await Wait.Until(() => camera["ImuConfiguration"] == "[0,0,5]" && service.RestHelper.IMUDebugInfo.Contains("IMU 1 reset"));
    }

    [Fact]
    public async Task AnAuxPortTakesADeviceAndItsSerialSettings()
    {
        camera["Aux0Device"] = "NoDevice";
        var aux = (await Connect()).AuxDevicesVM0;
        // SelectedDevice is null until the port's state has been read.
        await Wait.Until(() => aux.SelectedDevice?.Name == "NoDevice");
        // Stays null unless the event fires, so the later 0 shows it fired for port 0.
        int? panTiltPort = null;
        aux.PanTiltConfigured += (_, port) => panTiltPort = port;

        // The enum name written into the selected entry picks the device; serial settings go only
        // with the separate apply.
        aux.SelectedDevice.Name = nameof(AuxDeviceTypes.KongsbergPanTilt);
        aux.SelectDeviceCmd.Execute(null);
        aux.SelectedDevice.SerialStandard = "RS485";
        aux.SelectedDevice.BaudRate = "9600";
        aux.ApplySerialSettingsCmd.Execute(null);
        Assert.Equal(0, panTiltPort);
        Assert.Equal(("KongsbergPanTilt", "RS485", "9600"), (camera["Aux0Device"], camera["Aux0SerialStandard"], camera["Aux0BaudRate"]));
    }

    [Fact]
    public async Task AnExpansionOutputIsSwitchedOnAndARefreshKeepsItsState()
    {
        camera["ExpansionPorts"] = """{"Type":"Power","Outputs":[{"Id":"1","IsOn":false,"IsFaulted":false,"IsTakingPictureDisabled":false},{"Id":"2","IsOn":false,"IsFaulted":true,"IsTakingPictureDisabled":false}]}""";
        var expansion = (await Connect()).ExpansionVM;
        await Wait.Until(() => expansion.Outputs.Count == 2);

        // After a refresh the second output must still be on, the first off, and the fault flag
        // kept.
        expansion.Outputs[1].OnCmd.Execute(null);
        await Wait.Until(() => expansion.Outputs[1].IsOn);
        expansion.RefreshCmd.Execute(null);
        Assert.Equal([false, true], expansion.Outputs.Select(o => o.IsOn));
        Assert.True(expansion.Outputs[1].IsFaulted);
    }

    [Fact]
    public async Task ManualWhiteBalanceGainsAreSetAndKeptAsAPreset()
    {
        // Gains are in R, G, B order, as the saved preset [1.1,1,3] shows.
        camera["WhiteBalanceGains"] = "[1,1,1]";
        var whiteBalance = (await Connect()).WhiteBalance;
        whiteBalance.ToggleWhiteBalanceCmd.Execute(null);
        await Wait.Until(() => whiteBalance.IsAuto && whiteBalance.R == 1);

        // Back in manual, one R step takes 1 to 1.1, and UpdateBCmd given 5 leaves B at 3.
        whiteBalance.ToggleWhiteBalanceCmd.Execute(null);
        whiteBalance.RUpCmd.Execute(null);
        whiteBalance.UpdateBCmd.Execute(5f);
        await Wait.Until(() => !whiteBalance.IsAuto && whiteBalance.B == 3);
        Assert.Equal(1.1f, whiteBalance.R);

        // Saving lists the name ahead of Custom and stores the gains under WhiteBalancePreset plus
        // the name.
        whiteBalance.SelectedName = "Reef";
        whiteBalance.SaveCustomPresetCommand.Execute(null);
        await Wait.Until(() => whiteBalance.WhiteBalancePresets.SequenceEqual(["Reef", "Custom"]));
        Assert.Equal("[1.1,1,3]", camera["WhiteBalancePreset Reef"]);
    }

    [Fact]
    public async Task AStaticAddressIsAppliedAndTheCameraRecoveredToDHCPByItsSerial()
    {
        camera["SerialNumber"] = "8";
        var network = (await Connect()).Network;
        var changed = false;
        network.IPChanged += (_, _) => changed = true;
        network.StaticIPAddress = "10.0.0.5";
        network.SubnetMask = "255.255.255.0";

        // IPChanged fires before Execute returns; DNS1, never given, stays null.
        network.EnableStaticIPCmd.Execute(null);
        Assert.True(changed);
        Assert.Equal(("10.0.0.5", "255.255.255.0", null), (camera["StaticIPAddress"], camera["SubnetMask"], camera["DNS1"]));
        await Wait.Until(() => network.IsStaticIP);
        network.RecoverToDHCPSerialCmd.Execute("8");
        await Wait.Until(() => !network.IsStaticIP);
    }

    [Fact]
    public async Task TheClockIsSetThenFollowsNTP()
    {
        var time = (await Connect()).RayfinTimeVM;
        // SystemDateTime must come within 5 seconds of the local clock, with GNSS written as the
        // mode.
        time.SetTimeCmd.Execute(null);
        await Wait.Until(() => Math.Abs((time.SystemDateTime - DateTime.Now).TotalSeconds) < 5);
        Assert.Equal("GNSS", camera["ClockMode"]);

        time.NtpClockDriftThreshold = 2;
        time.EnableNTPCmd.Execute(null);
        time.TimeZoneToSet = time.TimeZones.First();
        time.SetTimeZoneCmd.Execute(null);
        await Wait.Until(() => time.ClockMode == RayfinClockMode.NTP && time.TimeZone == time.TimeZoneToSet.Key);
        // NtpServer ends up as the public NTP pool, though the test never sets it, and the
        // threshold still reads 2.
        Assert.Equal(("pool.ntp.org", 2d), (camera["NtpServer"], time.NtpClockDriftThreshold));
    }

    [Fact]
    public async Task AVideoOutputModeIsChosenWhileTheProgressRuns()
    {
        camera["SupportedVideoOutputModes"] = """["1080p25","2160p25"]""";
        var video = (await Connect()).RayfinVideoOutput;
        await Wait.Until(() => video.SupportedVideoOutputModes.Count == 2);

        video.SelectedVideoFormat = video.SupportedVideoOutputModes[1];
        video.SetVideoOutputCmd.Execute(null);
        // IsChangingResolution is true as soon as Execute returns, and TimeElapsed grows while the
        // switch runs.
        Assert.True(video.IsChangingResolution);
        await Wait.Until(() => video.OutputFormat == "2160p25" && video.TimeElapsed > 0);
    }

    [Fact]
    public async Task OneSettingIsFannedOutToTwoCameras()
    {
        using var second = new RayfinCameraDevice("SoldeNia Rayfin #9 v2.1", discoverable: false);
        RayfinService[] cameras = [await Connect(), await Connect(second)];
        var multi = new MultiRayfinControlVM(null, null, [], cameras, [], []);

        // One ISO step from the multi view model writes 100 to both cameras; one R step writes
        // identical gains to both.
        multi.ISOUpCmd.Execute(null);
        new MultiWhiteBalanceVM(cameras).RUpCmd.Execute(null);
        Assert.Equal(("100", "100"), (camera["ISO"], second["ISO"]));
        Assert.Equal(camera["WhiteBalanceGains"], second["WhiteBalanceGains"]);
        await Wait.Until(() => multi.ISO == 100);
    }

    /// <summary>A camera's RayfinService, made as the program makes it, once it reaches the camera.</summary>
    private async Task<RayfinService> Connect(RayfinCameraDevice device = null)
    {
        // With no device given, the class's camera is used.
        var address = new RayfinIPService { IPAddress = (device ?? camera).Address };
        addresses.Add(address);
        var service = new RayfinService(address, new SubCUDPListener(0), RayfinServiceTests.DataInputs(), null);
        await Wait.Until(() => service.RestHelper.IsConnected);
        return service;
    }
}
