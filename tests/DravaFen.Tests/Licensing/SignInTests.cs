using System.Security.Cryptography.X509Certificates;
using DravaFen.Features.MSAL;
using Stubs.IdentityProvider;
using Xunit;

namespace DravaFen.Tests.Licensing;

/// <summary>
/// MSAL reaches an identity provider only over HTTPS, so the stand-in's certificate is trusted (in the
/// user's root store) while these tests run.
/// </summary>
public sealed class SignInTests : IDisposable
{
    private readonly IdentityProvider identityProvider = new();
    private readonly X509Certificate2 trusted;
    private readonly string cacheDir = Directory.CreateTempSubdirectory().FullName;

    public SignInTests()
    {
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

    [Fact]
    public async Task NobodyIsSignedIn_UntilTheIdentityProviderHasAUser()
    {
        SignInService signIn = new();
        string error = null;
        signIn.ValidationError += (s, message) => error = message;

        Assert.False((await signIn.ValidateFromIDPAsync()).IsValid);
        Assert.False((await signIn.SignInAsync(message => { })).IsValid);
        Assert.False(signIn.IsSignedIn);
        Assert.StartsWith("Error:", error);
    }

    [Fact]
    public async Task ASignedInUser_IsValidatedAtTheNextStart_UntilSignedOut()
    {
        identityProvider.SignIn("diver@example.org");
        SignInService signIn = new();

        Assert.True((await signIn.SignInAsync(message => { })).IsValid);
        Assert.Equal("diver@example.org", signIn.User.DisplayName);

        SignInService nextStart = new();
        Assert.Equal("Signed in as diver@example.org", (await nextStart.ValidateFromIDPAsync()).StatusMessage);
        Assert.True(nextStart.IsSignedIn);

        string closed = null;
        nextStart.ConnectionClosed += (s, message) => closed = message;
        await nextStart.SignOutAsync();

        Assert.NotNull(closed);
        Assert.False((await new SignInService().ValidateFromIDPAsync()).IsValid);
    }
}
