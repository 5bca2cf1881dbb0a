using SymeBex.FenreRia.Models;
using Xunit;

namespace DravaFen.Tests.Media;

public class RayfinCameraTests
{
    [Fact]
    public void ARayfinNameGivesItsNameSerialAndVersion()
    {
        var camera = new RayfinCamera("SoldeNia Rayfin: Coastal #1042 v3.2.1", "10.0.0.5", false);

        Assert.Equal("SoldeNia Rayfin: Coastal #1042", camera.CameraName);
        Assert.Equal("1042", camera.SerialNumber);
        Assert.Equal("3.2.1", camera.Version);
    }

    [Fact]
    public void AnotherNameStaysAsItIs()
    {
        var camera = new RayfinCamera("Axis P1375", "10.0.0.6", false);

        Assert.Equal("Axis P1375", camera.CameraName);
        Assert.Null(camera.SerialNumber);
        Assert.Null(camera.Version);
    }
}
