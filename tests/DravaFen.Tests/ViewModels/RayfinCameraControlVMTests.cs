using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using Xunit;

namespace DravaFen.Tests.ViewModels;

public class RayfinCameraControlVMTests
{
    [Fact]
    public async Task ARayfinHasItsFixedAddress_WithoutALookup()
    {
        var grabber = new HeldGrabber();
        var vm = new RayfinCameraControlVM(new RayfinCamera("SoldeNia Rayfin #1042 v3.2", "127.0.0.1", false), grabber);

        Assert.Equal(new Uri("rtsp://127.0.0.1:5540/ch0"), await vm.GetRTSPAddress());
        Assert.Null(grabber.Call);
    }

    [Fact]
    public async Task AnotherCameraIsLookedUpWithTheLoginTypedIn_AndShowsBusyUntilTheAnswer()
    {
        var grabber = new HeldGrabber();
        var vm = new RayfinCameraControlVM(new RayfinCamera("Axis P1375", "127.0.0.1", false), grabber)
        {
            Username = "admin",
            Password = "secret"
        };

        var lookup = vm.GetRTSPAddress();

        Assert.True(vm.IsFetchingAddress);
        Assert.Equal(("admin", "secret", "127.0.0.1"), grabber.Call);
        var found = new Uri("rtsp://admin:secret@127.0.0.1:8554/main");
        grabber.Answer.SetResult(found);
        Assert.Equal(found, await lookup);
        Assert.Equal(found, vm.RTSPAddress);
        Assert.False(vm.IsFetchingAddress);
    }

    /// <summary>Answers a lookup only when the test says so.</summary>
    private class HeldGrabber : IRTSPGrabber
    {
        public (string, string, string)? Call { get; private set; }

        public TaskCompletionSource<Uri> Answer { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress)
        {
            Call = (username, password, ipAddress);
            return Answer.Task;
        }
    }
}
