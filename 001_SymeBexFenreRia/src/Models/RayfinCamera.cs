/*
 * Describes a camera with its address and update and legacy flags. It pulls a serial number and
 * version out of the name when the name matches the expected pattern. A name that does not match
 * keeps the given `CameraName` and leaves `SerialNumber` and `Version` null.
 */
using SoldeNia.Core.Desktop.Interfaces;
using System.Text.RegularExpressions;

namespace SymeBex.FenreRia.Models
{
    public class RayfinCamera : IOnvifCamera
    {
        public RayfinCamera(string cameraName, string ipAddress, bool isUpdateAvailable)
        {
            CameraName = cameraName;
            IPAddress = ipAddress;
            IsUpdateAvailable = isUpdateAvailable;
            IsLegacy = false;

            // Runs after the fields are set, so a match can replace `CameraName` with the part
            // before the version.
            ParseName(cameraName);
        }

        public RayfinCamera(string cameraName, string ipAddress, bool isUpdateAvailable, bool isLegacy) : this(cameraName, ipAddress, isUpdateAvailable)
        {
            // The chained constructor, including name parsing, runs first, and then this one
            // overrides `IsLegacy`.
            IsLegacy = isLegacy;
        }

        public string CameraName { get; private set; }
        public string Version { get; private set; }
        public string SerialNumber { get; private set; }
        public string IPAddress { get; private set; }
        public bool IsConnectable { get; set; }
        public bool IsRentalAsset { get; set; }
        public bool IsLegacy { get; private set; }
        public bool IsUpdateAvailable { get; set; }

        private void ParseName(string name)
        {
            // Example: "SoldeNia Rayfin #123 v2.1" gives CameraName "SoldeNia Rayfin #123",
            // SerialNumber "123" and Version "2.1".
            var match = Regex.Match(name, @"(SoldeNia Rayfin:?\s?(.+)?\s?#(\d+))\sv(.+)");
            if (match.Success)
            {
                CameraName = match.Groups[1].Value;
                SerialNumber = match.Groups[3].Value;
                Version = match.Groups[4].Value;
            }
        }
    }
}
