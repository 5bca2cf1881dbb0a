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

        public RestProfileController(DravaFen.Features.Clients.ChannelService channelService, DravaFen.Features.ClientIO.ClientIOService clientService, SoldeNia.WPF.Infrastructure.Settings.AutoIncrementCRUD<SoldeNia.Core.Features.Client.Profile> profileCRUD, DravaFen.Features.Profiles.ProfileService profileService)
        {
            this.channelService = channelService;
            this.clientService = clientService;
            this.profileCRUD = profileCRUD;
            this.profileService = profileService;
        }
    }
}
