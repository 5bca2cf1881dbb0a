using System.Net;
using SoldeNia.WPF.Shared.Abstractions;
using SymeBex.FenreRia.ViewModels;
using Xunit;

namespace DravaFen.Tests.ViewModels;

/// <summary>
/// The proxy settings as the settings service applies them when it loads them. Applying a complete
/// proxy runs ProxyVM.Apply, whose message to the user names a WPF type, so that path is followed
/// through the code.
/// </summary>
public sealed class ProxyVMTests : IDisposable
{
    private readonly IWebProxy before = WebRequest.DefaultWebProxy;

    [Fact]
    public async Task WithoutAPassword_TheSettingsAreTaken_ButTheCommandCannotRun_AndNoProxyIsSet()
    {
        ISetting proxy = new ProxyVM();

        await proxy.ApplySettingsAsync(new ProxyVM { ProxyServerUrl = "http://127.0.0.1:3128", ProxyUsername = "diver" });

        Assert.Equal("http://127.0.0.1:3128", ((ProxyVM)proxy).ProxyServerUrl);
        Assert.False(((ProxyVM)proxy).ApplyCmd.CanExecute(null));
        Assert.Same(before, WebRequest.DefaultWebProxy);
    }

    public void Dispose() => WebRequest.DefaultWebProxy = before;
}
