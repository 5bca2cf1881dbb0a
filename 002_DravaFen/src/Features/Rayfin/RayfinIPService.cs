/*
 * Holds the camera address that the data listener and each RestHelper read.
 */
using SoldeNia.WPF.Infrastructure.Settings;


namespace DravaFen.Features.Rayfin
{
    public class RayfinIPService
    {
        public RayfinIPService()
        {
        }

        public string IPAddress { get; set; }
    }
}
