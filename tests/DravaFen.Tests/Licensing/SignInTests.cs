/*
 * Tests MSAL sign-in against a local IdentityProvider. The constructor trusts the provider's
 * certificate in the current user's root store and points the static AzureAD and MSGraph settings
 * of DravaFenInfo at it, with a fresh token cache folder. Dispose removes the certificate, stops
 * the provider and deletes the cache. SignInVM is driven through an IDispatcher, so a test
 * controls when the UI work runs.
 */
using System.Security.Cryptography.X509Certificates;
using DravaFen.Features.Cloud;
using DravaFen.Features.MSAL;
using DravaFen.Services;
using DravaFen.Tests.Rayfin;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Standard.Models;
using Stubs.IdentityProvider;
using Xunit;
using static DravaFen.Tests.Recording.RecordingTests;

namespace DravaFen.Tests.Licensing;

/// <summary>
/// MSAL reaches an identity provider only over HTTPS, so the stand-in's certificate is trusted (in the
/// user's root store) while these tests run.
/// </summary>
public sealed class SignInTests : IDisposable
{
    private readonly IdentityProvider identityProvider = new();
    private readonly X509Certificate2 trusted;
    /// <summary>
    /// A new folder for each instance holds the MSAL token cache, so sign-ins never carry over
    /// between tests, only between services within one test.
    /// </summary>
    private readonly string cacheDir = Directory.CreateTempSubdirectory().FullName;

    public SignInTests()
    {
        // The certificate is reloaded from its raw data, and this same object is removed again in
        // Dispose.
        trusted = X509CertificateLoader.LoadCertificate(identityProvider.Certificate.RawData);
        using X509Store root = new(StoreName.Root, StoreLocation.CurrentUser);
        root.Open(OpenFlags.ReadWrite);
        root.Add(trusted);
        DravaFenInfo.AzureAD = new AzureADConfig { ClientId = "dravafen", Authority = identityProvider.Address + "organizations", RedirectURI = "http://localhost", CacheDir = cacheDir, CacheFileName = "msal.cache" };
        DravaFenInfo.MSGraph = new MSGraphApiConfig { MSGraphBaseUrl = identityProvider.Address + "v1.0", Scopes = "User.Read" };
    }

    public void Dispose()
    {
        using X509Store root = new(StoreName.Root, StoreLocation.CurrentUser);
        root.Open(OpenFlags.ReadWrite);
        root.Remove(trusted);
        identityProvider.Dispose();
        Directory.Delete(cacheDir, true);
    }

    // The sign-in view shows SignInVM.SignInMessage.
    [Fact]
    public async Task NobodyIsSignedIn_UntilTheIdentityProviderHasAUser_AndTheSignInViewShowsTheRefusal()
    {
        SignInService signIn = new();
        string error = null;
        signIn.ValidationError += (s, message) => error = message;
        // The provider has no user yet, so validating from the cache fails.
        Assert.False((await signIn.ValidateFromIDPAsync()).IsValid);
        var login = new StreamLogInService(new ActivationService(DravaFenInfo.ActivationServer, null, 1, new StreamCheck()), new ValidationService(DravaFenInfo.ValidationServer, new StreamCheck()));
        SignInVM vm = new(new Inline(), new MAPIService(), signIn, login);
        // Cleared because the earlier validation may already have raised an error.
        error = null;

        vm.SignInCmd.Execute(null);
        // Waits until the view model shows the exact message the service raised.
        await Wait.Until(() => error is not null && vm.SignInMessage == error);

        Assert.False(signIn.IsSignedIn || vm.IsSignedIn);
        Assert.StartsWith("Error:", error);
    }

    [Fact]
    public async Task ASignedInUser_IsValidatedAtTheNextStart_UntilSignedOut()
    {
        identityProvider.SignIn("diver@example.org");
        SignInService signIn = new();

        // Interactive sign-in; the progress callback is ignored.
        Assert.True((await signIn.SignInAsync(message => { })).IsValid);
        Assert.Equal("diver@example.org", signIn.User.DisplayName);

        // As the locator joins them: the sign-in panel first, then the check, which the UI thread waits for.
        SignInService nextStart = new();
        using var uiThreadFree = new ManualResetEventSlim();
        var login = new StreamLogInService(new ActivationService(DravaFenInfo.ActivationServer, null, 1, new StreamCheck()), new ValidationService(DravaFenInfo.ValidationServer, new StreamCheck()));
        // The dispatcher holds back all UI work until uiThreadFree is set, so ValidateFromIDPAsync
        // must finish without the UI thread or WaitAsync fails after 30 seconds.
        SignInVM vm = new(new WaitingDispatcher(uiThreadFree), new MAPIService(), nextStart, login);
        Assert.Equal("Signed in as diver@example.org", (await nextStart.ValidateFromIDPAsync().WaitAsync(TimeSpan.FromSeconds(30))).StatusMessage);
        Assert.True(nextStart.IsSignedIn);
        uiThreadFree.Set();
        await Wait.Until(() => vm.IsSignedIn);

        string closed = null;
        nextStart.ConnectionClosed += (s, message) => closed = message;
        await nextStart.SignOutAsync();

        Assert.NotNull(closed);
        // After sign-out, a fresh service finds no user to validate.
        Assert.False((await new SignInService().ValidateFromIDPAsync()).IsValid);
    }

    /// <summary>Runs the work once the UI thread is free.</summary>
    private sealed class WaitingDispatcher(ManualResetEventSlim free) : SoldeNia.WPF.Shared.Dispatch.IDispatcher
    {
        public void Invoke(Action action)
        {
            // Blocks the calling thread until free is set; there is no timeout.
            free.Wait();
            action();
        }
    }
}
