using Onvif.Core.Client;
using Onvif.Core.Client.Common;
using SymeBex.FenreRia.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Models
{
    public class OnvifCoreRTSPGrabber : IRTSPGrabber
    {
        public Task<Uri> GetRTSPUriAsync(string username, string password, string ipAddress)
        {
            return Task.Run(async () =>
            {
                var onvifAccount = new Onvif.Core.Client.Account(ipAddress, username, password);
                var testCamera = new Camera(onvifAccount);
                // The error callbacks are empty, so failures surface only as a false test result
                // or a null camera.
                if (!await testCamera.Testing(onvifAccount, (ex) =>
                {
                }))
                {
                    return null;
                }

                var camera = Camera.Create(onvifAccount, (ex) =>
                {
                });

                if (camera == null)
                {
                    return null;
                }

                var streamSetup = new StreamSetup()
                {
                    Stream = StreamType.RTPUnicast,
                    Transport = new Transport()
                    {
                        Protocol = TransportProtocol.UDP
                    }
                };

                var allProfiles = await camera.Media.GetProfilesAsync();
                var firstProfile = allProfiles.Profiles.FirstOrDefault();

                var streamUri = await camera.Media.GetStreamUriAsync(streamSetup, firstProfile.token);
                var urlSplit = System.Text.RegularExpressions.Regex.Split(streamUri.Uri, "rtsp://");
                if (urlSplit.Length == 2)
                {
                    // Escaped so an '@', ':' or '#' in the login is not read as part of the address;
                    // a missing login stays empty, as before.
                    return new Uri($"rtsp://{Uri.EscapeDataString(username ?? string.Empty)}:{Uri.EscapeDataString(password ?? string.Empty)}@{urlSplit[1]}");
                }
                return null;
            });
        }
    }
}
