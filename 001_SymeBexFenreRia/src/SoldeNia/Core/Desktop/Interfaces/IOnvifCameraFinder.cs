using System;
using System.Threading.Tasks;

namespace SoldeNia.Core.Desktop.Interfaces
{
    /// <summary>
    /// Searches the network for cameras in rounds, reporting each camera found and the end of each round.
    /// </summary>
    public interface IOnvifCameraFinder
    {
        event EventHandler<IOnvifCamera> CameraFound;
        event EventHandler SearchComplete;

        void Start();

        Task StartAsync();

        void Stop();
    }
}
