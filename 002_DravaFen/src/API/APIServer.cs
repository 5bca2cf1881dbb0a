/*
 * Hosts the program's local REST API. The constructor builds an EmbedIO web server on every host
 * name at DravaFenInfo.API_PORT, mounts nine controllers under /api and starts it without waiting.
 * Each controller is given as a factory, so its container lookups run each time the server calls
 * that factory, not when the server is built. The server keeps running until the exposed
 * CancellationTokenSource is cancelled.
 */
using EmbedIO;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Features.Client;
using SoldeNia.WPF.Infrastructure.Settings;
using DravaFen.Features.AudioInput;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Clients;
using DravaFen.Features.Edge;
using DravaFen.Features.Identity;
using DravaFen.Features.Inspector;
using DravaFen.Features.LocalAPI;
using DravaFen.Features.Profiles;
using DravaFen.Features.Recording;
using DravaFen.Features.Stills;
using DravaFen.Features.StreamDeck;
using DravaFen.Services.Rayfin;
using SymeBex.FenreRia.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DravaFen.API
{
    /// <summary>
    /// The program's local REST API under /api, on DravaFenInfo.API_PORT, from its creation until its
    /// CancellationTokenSource is cancelled. Each request gets a new controller over the services that
    /// the program has registered in the shared container by then.
    /// </summary>
    public class APIServer
    {
        /// <summary>
        /// Set when the APIServer is created, because field initializers run before the constructor
        /// body. IdentityController gets this same value every time its factory runs.
        /// </summary>
        private readonly DateTime startTime = DateTime.Now;

        public APIServer()
        {
            SimpleIoc ioc = SimpleIoc.Default;
            // The * binds every host name on the port, not only localhost.
            WebServer server = new WebServer($"http://*:{DravaFenInfo.API_PORT}/")
                .WithWebApi("/api", m => m
                    .WithController(() => new RestInspectorController(ioc.Get<InspectorService>()))
                    .WithController(() => new RestProfileController(ioc.GetService<ChannelService>(), ioc.GetService<ClientIOService>(), ioc.Get<AutoIncrementCRUD<Profile>>(), ioc.Get<ProfileService>()))
                    .WithController(() => new RecorderSettingsController(ioc.Get<SoldeNiaRecorder[]>()))
                    .WithController(() => new RESTStreamDeckController(ioc.Get<Func<PictureTakingVM>>()()))
                    .WithController(() => new StillController(ioc.Get<IEnumerable<PictureTakingVM>>().ToArray()))
                    .WithController(() => new RemoteAudioController(ioc.Get<MPLink>()))
                    .WithController(() => new RestEdgeController(ioc.Get<IEnumerable<EdgeOutputService>>(), ioc.Get<EdgeSourcesService>()))
                    .WithController(() => new IdentityController(startTime))
                    .WithController(() => new AdbController()));
            // Not awaited, so the constructor returns while the server keeps running. The token is
            // already there because property initializers run before the constructor body.
            _ = server.RunAsync(CancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancelling this token is the only way this class stops the server.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; } = new();
    }
}
