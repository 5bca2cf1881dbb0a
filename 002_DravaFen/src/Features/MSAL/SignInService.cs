using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Infrastructure.Logging.Data;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace DravaFen.Features.MSAL
{
    /// <summary>
    /// Settings for signing in to the organisation account, bound by property name from
    /// configuration.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class AzureADConfig
    {
        public string TenantId { get; set; }
        /// <summary>
        /// CacheDir and CacheFileName together locate the token cache file on disk.
        /// </summary>
        public string CacheDir { get; set; }
        public string Authority { get; set; }
        public string RedirectURI { get; set; }
        public string ClientId { get; set; }
        public string CacheFileName { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public partial class IdentityLogger : Microsoft.IdentityModel.Abstractions.IIdentityLogger
    {
        /// <summary>
        /// Entries below this level are dropped.
        /// </summary>
        private readonly Microsoft.IdentityModel.Abstractions.EventLogLevel _minLogLevel;

        public void Log(Microsoft.IdentityModel.Abstractions.LogEntry entry)
        {
            SoldeNiaLogger.Instance.LogEvent(SoldeNiaLogCategory.AppEvent, SoldeNiaLogSeverity.Info, entry.Message);
        }

        public bool IsEnabled(Microsoft.IdentityModel.Abstractions.EventLogLevel eventLogLevel) => eventLogLevel <= _minLogLevel;
    }

    /// <summary>
    /// Wraps the MSAL public client. PublicClientApplication and AuthResult stay null until they
    /// are built and a sign-in succeeds.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MSALClientHelper
    {
        public readonly AzureADConfig AzureADConfig;
        private Microsoft.Identity.Client.PublicClientApplicationBuilder PublicClientApplicationBuilder;
        /// <summary>
        /// True once the platform broker has been set up for the client builder.
        /// </summary>
        public bool IsBrokerInitialized { get; private set; }
        public Microsoft.Identity.Client.IPublicClientApplication PublicClientApplication { get; private set; }
        public Microsoft.Identity.Client.AuthenticationResult AuthResult { get; private set; }

        /// <summary>
        /// The tokens are kept in the cache file, so a sign-in outlasts the program. The configured
        /// authority is used as it is, asking no other server about it.
        /// </summary>
        public MSALClientHelper(AzureADConfig azureADConfig)
        {
            AzureADConfig = azureADConfig;
            PublicClientApplicationBuilder = Microsoft.Identity.Client.PublicClientApplicationBuilder.Create(azureADConfig.ClientId)
                .WithAuthority(azureADConfig.Authority, false)
                .WithInstanceDiscovery(false)
                .WithRedirectUri(azureADConfig.RedirectURI)
                .WithLogging(new IdentityLogger(), false);
            PublicClientApplication = PublicClientApplicationBuilder.Build();
            string cacheFile = Path.Combine(string.IsNullOrEmpty(azureADConfig.CacheDir) ? SoldeNia.WPF.Infrastructure.Settings.JSONFileCRUD.DataFolder : azureADConfig.CacheDir, azureADConfig.CacheFileName);
            PublicClientApplication.UserTokenCache.SetBeforeAccess(args => args.TokenCache.DeserializeMsalV3(File.Exists(cacheFile) ? File.ReadAllBytes(cacheFile) : null));
            PublicClientApplication.UserTokenCache.SetAfterAccess(args =>
            {
                if (args.HasStateChanged)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                    File.WriteAllBytes(cacheFile, args.TokenCache.SerializeMsalV3());
                }
            });
        }

        /// <summary>
        /// A token for the account signed in before, without asking the user; null when there is none
        /// or the identity provider no longer grants it.
        /// </summary>
        public async Task<Microsoft.Identity.Client.AuthenticationResult> SignInUserFromCacheAsync(string[] scopes)
        {
            IAccount account = (await PublicClientApplication.GetAccountsAsync()).FirstOrDefault();
            try
            {
                AuthResult = account is null ? null : await PublicClientApplication.AcquireTokenSilent(scopes, account).ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                AuthResult = null;
            }
            return AuthResult;
        }

        /// <summary>
        /// Signs the user in on the identity provider's device-code page: the message says where to
        /// go and which code to enter. Throws when the identity provider refuses.
        /// </summary>
        public async Task<Microsoft.Identity.Client.AuthenticationResult> SignInUserAndAcquireAccessToken(string[] scopes, Action<string> showMessage)
        {
            AuthResult = await SignInUserFromCacheAsync(scopes)
                ?? await PublicClientApplication.AcquireTokenWithDeviceCode(scopes, code => { showMessage(code.Message); return Task.CompletedTask; }).ExecuteAsync();
            return AuthResult;
        }

        public async Task SignOutUserAsync()
        {
            foreach (IAccount account in await PublicClientApplication.GetAccountsAsync())
            {
                await PublicClientApplication.RemoveAsync(account);
            }
            AuthResult = null;
        }
    }

    /// <summary>
    /// Graph endpoint and scope settings, bound by property name from configuration.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MSGraphApiConfig
    {
        public MSGraphApiConfig()
        {
        }

        public string MSGraphBaseUrl { get; set; }
        /// <summary>
        /// Derived from Scopes. Keep the two in step when changing how scopes are stored.
        /// </summary>
        public string[] ScopesArray => Scopes.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        public string Scopes { get; set; }
    }

    /// <summary>
    /// Builds the Graph client from the MSAL client's tokens, using the configured base URL and
    /// scopes.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MSGraphHelper
    {
        public readonly MSGraphApiConfig MSGraphApiConfig;
        private readonly string[] GraphScopes;
        private readonly string MSGraphBaseUrl;
        private Microsoft.Graph.GraphServiceClient _graphServiceClient;
        public MSALClientHelper MSALClient { get; }

        /// <summary>
        /// Graph calls carry the signed-in account's token; with none they are refused.
        /// </summary>
        public MSGraphHelper(MSGraphApiConfig graphApiConfig, MSALClientHelper msalClient)
        {
            MSGraphApiConfig = graphApiConfig;
            MSALClient = msalClient;
            GraphScopes = graphApiConfig.ScopesArray;
            MSGraphBaseUrl = graphApiConfig.MSGraphBaseUrl;
            _graphServiceClient = new Microsoft.Graph.GraphServiceClient(new BaseBearerTokenAuthenticationProvider(new CachedTokenProvider(msalClient, GraphScopes)), MSGraphBaseUrl);
        }

        public Task<User> GetMeAsync() => _graphServiceClient.Me.GetAsync();

        /// <summary>
        /// Hands Graph the token of the account signed in, or none.
        /// </summary>
        private class CachedTokenProvider(MSALClientHelper msalClient, string[] scopes) : IAccessTokenProvider
        {
            public AllowedHostsValidator AllowedHostsValidator { get; } = new();

            public async Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object> additionalAuthenticationContext = null, CancellationToken cancellationToken = default)
            {
                return (await msalClient.SignInUserFromCacheAsync(scopes))?.AccessToken;
            }
        }
    }

    /// <summary>
    /// Tracks sign-in state. IsSignedInChanged carries the new value to listeners.
    /// </summary>
    public class SignInService
    {
        private readonly MSGraphHelper graphHelper;
        private readonly MSALClientHelper clientHelper;
        public event System.EventHandler<bool> IsSignedInChanged;
        public bool IsSignedIn { get; set; }

        /// <summary>
        /// Signs in to the identity provider that DravaFenInfo.AzureAD names, with Graph at
        /// DravaFenInfo.MSGraph.
        /// </summary>
        public SignInService()
        {
            clientHelper = new MSALClientHelper(DravaFen.DravaFenInfo.AzureAD);
            graphHelper = new MSGraphHelper(DravaFen.DravaFenInfo.MSGraph, clientHelper);
            LogoutCommand = new RelayCommand(async () => await SignOutAsync());
        }

        /// <summary>
        /// Each carries the status it reports: a failure starts with "Error:".
        /// </summary>
        public event EventHandler<string> ValidationError;

        public event EventHandler<string> ValidationSuccess;

        public event EventHandler<string> ConnectionClosed;

        public string ValidationErrorMessage { get; private set; } = "Error: not signed in";

        /// <summary>
        /// The user signed in, from Graph; null while signed out.
        /// </summary>
        public User User { get; private set; }

        public RelayCommand LogoutCommand { get; }

        /// <summary>
        /// Valid when the account signed in before still gets a token from the identity provider and
        /// Graph knows its user. It asks the user nothing.
        /// </summary>
        public async Task<ValidationResult> ValidateFromIDPAsync()
        {
            try
            {
                if (await clientHelper.SignInUserFromCacheAsync(graphHelper.MSGraphApiConfig.ScopesArray) is null)
                {
                    return Fail("Error: not signed in");
                }
                return Succeed(await graphHelper.GetMeAsync());
            }
            catch (Exception e) when (e is MsalException or ApiException or HttpRequestException)
            {
                return Fail($"Error: {e.Message}");
            }
        }

        /// <summary>
        /// Signs the user in, asking through showMessage to complete the sign-in on the identity
        /// provider's page when no account is signed in yet.
        /// </summary>
        public async Task<ValidationResult> SignInAsync(Action<string> showMessage)
        {
            try
            {
                await clientHelper.SignInUserAndAcquireAccessToken(graphHelper.MSGraphApiConfig.ScopesArray, showMessage);
                return Succeed(await graphHelper.GetMeAsync());
            }
            catch (Exception e) when (e is MsalException or ApiException or HttpRequestException)
            {
                return Fail($"Error: {e.Message}");
            }
        }

        public async Task SignOutAsync()
        {
            await clientHelper.SignOutUserAsync();
            User = null;
            SetSignedIn(false);
            ConnectionClosed?.Invoke(this, "Signed out");
        }

        private ValidationResult Succeed(User user)
        {
            User = user;
            SetSignedIn(true);
            ValidationErrorMessage = null;
            string status = $"Signed in as {user.DisplayName}";
            ValidationSuccess?.Invoke(this, status);
            return new ValidationResult { IsValid = true, StatusMessage = status };
        }

        private ValidationResult Fail(string message)
        {
            User = null;
            SetSignedIn(false);
            ValidationErrorMessage = message;
            ValidationError?.Invoke(this, message);
            return new ValidationResult { IsValid = false, StatusMessage = message };
        }

        private void SetSignedIn(bool signedIn)
        {
            IsSignedIn = signedIn;
            IsSignedInChanged?.Invoke(this, signedIn);
        }
    }
}
