using Microsoft.Graph;
using System;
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
        }

        public bool IsEnabled(Microsoft.IdentityModel.Abstractions.EventLogLevel eventLogLevel)
        {
            throw new NotImplementedException("gap: issue 10");
        }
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
        public string[] ScopesArray { get; }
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
    }
}
