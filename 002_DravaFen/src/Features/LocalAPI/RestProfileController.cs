using EmbedIO;
using EmbedIO.WebApi;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Infrastructure.Settings;
using DravaFen.Features.Clients;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Profiles;

namespace DravaFen.Features.LocalAPI
{
    /// <summary>
    /// Local REST endpoints for profiles. Reads and writes go through profileCRUD, and running goes
    /// through ProfileService, so its busy check still applies.
    /// </summary>
    internal class RestProfileController : EmbedIO.WebApi.WebApiController
    {
        private readonly DravaFen.Features.Clients.ChannelService channelService;
        private readonly DravaFen.Features.ClientIO.ClientIOService clientService;
        private readonly SoldeNia.WPF.Infrastructure.Settings.AutoIncrementCRUD<SoldeNia.Core.Features.Client.Profile> profileCRUD;
        private readonly DravaFen.Features.Profiles.ProfileService profileService;
    }
}
