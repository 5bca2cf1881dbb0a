/*
 * Registers this client with each configured server, gathers the presentations they offer, and
 * keeps one shared, numbered list of channels, so the same address from two servers maps to one
 * Channel object. LoadAndRegisterSourcesInBackground makes the HTTP calls on the thread pool and
 * hands the results to the context captured at call time, using Register for every channel.
 * IsValidAccessCode checks an entered code against a presentation's stored SHA-256 hash.
 */
using ExifLibrary;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.Identity;
using SoldeNia.Standard.Models;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Dialog;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.AudioInput;
using DravaFen.Features.Channels;
using DravaFen.Features.Cloud;
using DravaFen.Features.Recording;
using DravaFen.Factories;
using DravaFen.Services;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Models;
using SoldeNia.Core.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DravaFen.Features.Clients
{
    public class PresentationSourcesService
    {
        private readonly IdentityService identityService;
        private readonly SoldeNia.Core.Features.MAPI.MAPIService managementService;
        private readonly PeerService peerService;
        public string GroupId { get; set; }

        /// <summary>
        /// One client shared by all instances and calls rather than one created per request.
        /// </summary>
        private static readonly HttpClient Http = new();
        /// <summary>
        /// Web defaults give camel-case names and case-insensitive matching, for both the PUT body
        /// and the GET results.
        /// </summary>
        private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
        private readonly List<ServerId> servers;

        public IEnumerable<ServerId> Servers => servers;
        private readonly StreamClientInfo clientInfo;

        /// <param name="servers">The servers that offer presentations (Edge, Control and Replay).</param>
        /// <param name="clientInfo">What this client tells each server about itself.</param>
        public PresentationSourcesService(List<ServerId> servers, StreamClientInfo clientInfo)
        {
            this.servers = servers;
            this.clientInfo = clientInfo;
        }

        /// <summary>
        /// Every channel registered so far, numbered in the order registered.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Channel> Channels { get; } = new();

        /// <summary>
        /// Registers this client with each server and puts the presentations they offer in the
        /// collection, on the caller's context once all have answered. A server that can't be
        /// reached offers none.
        /// </summary>
        public Task LoadAndRegisterSourcesInBackground(System.Collections.ObjectModel.ObservableCollection<PresentationSources> sources)
        {
            // Captured before Task.Run because the pool thread has no context of its own; it is
            // null when the caller's thread has none.
            var context = SynchronizationContext.Current;
            return Task.Run(async () =>
            {
                var loaded = new List<PresentationSources>();
                // Servers without a URL are skipped, and a trailing slash is trimmed so each route
                // joins with exactly one slash.
                foreach (var server in servers.Where(s => !string.IsNullOrEmpty(s.Url)))
                {
                    var address = server.Url.TrimEnd('/');
                    // The client registers before its presentations are read, and a failing status
                    // throws. Only HTTP, JSON and invalid-operation errors are caught, which
                    // leaves this server out; any other error faults the returned task.
                    try
                    {
                        (await Http.PutAsJsonAsync($"{address}/clients/{clientInfo.ClientName}", clientInfo, Json)).EnsureSuccessStatusCode();
                        foreach (var source in await Http.GetFromJsonAsync<PresentationSources[]>($"{address}/presentations", Json))
                        {
                            source.Server = server;
                            // Each channel is replaced by the registered one at its address, so
                            // duplicates across servers share one object and one index.
                            source.Channels = source.Channels.Select(Register).ToList();
                            loaded.Add(source);
                        }
                    }
                    catch (Exception e) when (e is HttpRequestException or JsonException or InvalidOperationException)
                    {
                    }
                }
                void Show()
                {
                    // The collection is filled only after every server has been tried, and it
                    // replaces whatever the collection held.
                    sources.Clear();
                    loaded.ForEach(sources.Add);
                }
                // Send blocks until Show has run on the captured context; without a context, the
                // collection is filled on the pool thread.
                if (context is null) Show(); else context.Send(_ => Show(), null);
            });
        }

        /// <summary>
        /// The registered channel at the same address, or this one, registered under the next
        /// number.
        /// </summary>
        public Channel Register(Channel channel)
        {
            // Locked because registration runs on the pool thread while other callers may register
            // at the same time.
            lock (Channels)
            {
                var registered = Channels.FirstOrDefault(c => c.Address == channel.Address);
                if (registered is not null) return registered;
                // The index is the count before adding, so the third distinct address gets 2.
                channel.Index = Channels.Count;
                Channels.Add(channel);
                return channel;
            }
        }

        public bool IsValidAccessCode(Presentation presentation, string accessCode)
        {
            // True when the presentation has no stored hash. Otherwise the code's UTF-8 bytes are
            // hashed with SHA-256, written as hex and compared ignoring case. A null code is
            // hashed as the empty string, and a null presentation is never valid.
            return presentation is not null && (string.IsNullOrEmpty(presentation.AccessCodeHash)
                || Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(accessCode ?? string.Empty))).Equals(presentation.AccessCodeHash, StringComparison.OrdinalIgnoreCase));
        }
    }
}
