/*
 * Holds a discovered camera's display name and IP address, set through the primary constructor.
 */
using SoldeNia.Core.Desktop.Interfaces;

namespace SymeBex.FenreRia.Models
{
    public class OnvifCamera(string cameraName, string ipAddress) : IOnvifCamera
    {
        public string CameraName { get; private set; } = cameraName;
        public string IPAddress { get; private set; } = ipAddress;
    }
}
