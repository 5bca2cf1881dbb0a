using SoldeNia.WPF.Infrastructure.Logging;
using System.Net.Http;

namespace DravaFen.Features.Rayfin
{
    public class RestHelper
    {
        /// <summary>
        /// 10000 ms, that is ten seconds.
        /// </summary>
        private const int DefaultTimeout = 10000;

        private readonly RayfinIPService rayfinIPService;

        public bool IsConnected { get; }

        public bool IsRayfinDisabled { get; set; }

        public Dictionary<string, ConnectedUnit> ConnectedUnits { get; } = new();

        public System.Collections.ObjectModel.ObservableCollection<string> IMUDebugInfo { get; } = new();

        public string ReceivedExpansionPorts { get; set; }

        public void RestHelper_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetImuTiltOffset(int id, float offset)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetIMURollOffset(float offset)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public Task SetIMUConfigurationAsync(int x, int y, int z)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SendResetImu(int id)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public Task FlipImageAsync(int degrees)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetLedStrobeState(bool state)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetLedLampState(bool state)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetLedStrobeBrightness(int brightness)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetLedLampBrightness(int brightness)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SendMantaray(bool isVertical)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public void SetLaser(bool on)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        /// <summary>
        /// Has the camera take a still every interval seconds until StopRDIAsync.
        /// </summary>
        public Task StartRDIAsync(double interval)
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public Task StopRDIAsync()
        {
            throw new NotImplementedException("gap: issue 13");
        }

        /// <summary>
        /// Whether the camera is taking timed stills.
        /// </summary>
        public Task<bool> GetIsRDIingAsync()
        {
            throw new NotImplementedException("gap: issue 13");
        }

        public class ConnectedUnit
        {
            public int ID { get; set; }
        }
    }
}
