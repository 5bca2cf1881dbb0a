/*
 * Serves stored profiles over a local EmbedIO REST API: it lists them, reads one by id, creates or
 * updates one from the request body, and runs one. Reads and writes go through the auto-increment
 * CRUD. Running goes through ProfileService, which makes the stored profile the selected one. An
 * unknown id answers 404, a missing body answers 400, and a run requested while another profile is
 * executing answers 409.
 */
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Infrastructure.Settings;
using DravaFen.Features.Clients;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Profiles;

namespace DravaFen.Features.LocalAPI
{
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

        /// <summary>
        /// ToList materializes the profiles before EmbedIO serializes the response.
        /// </summary>
        [Route(HttpVerbs.Get, "/profiles")]
        public IEnumerable<Profile> GetProfiles() => profileCRUD.ReadAll().ToList();

        [Route(HttpVerbs.Get, "/profiles/{id}")]
        public Profile GetProfile(int id) => profileCRUD.Read(id) ?? throw HttpException.NotFound($"No profile {id}");

        /// <summary>
        /// Saves the profile sent, a new one (without an id) under the next id, and answers its id.
        /// </summary>
        [Route(HttpVerbs.Post, "/profiles")]
        public async Task<int> SaveProfile()
        {
            Profile profile = await HttpContext.GetRequestDataAsync<Profile>() ?? throw HttpException.BadRequest("No profile");
            // An id of 0 marks a new profile; Create returns the id it assigned, and that id is
            // the response.
            if (profile.Id == 0)
            {
                return profileCRUD.Create(profile);
            }

            // Any non-zero id is passed to Update, and the same id is sent back.
            profileCRUD.Update(profile);
            return profile.Id;
        }

        [Route(HttpVerbs.Get, "/profiles/{id}/run")]
        public void RunProfile(int id)
        {
            // Called only for its 404, so an unknown id fails before ProfileService is asked to
            // run anything.
            GetProfile(id);
            // ExecuteProfile returns false only while another profile is executing.
            if (!profileService.ExecuteProfile(id))
            {
                throw new HttpException(System.Net.HttpStatusCode.Conflict, "A profile is already running");
            }
        }
    }
}
