using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    /// <summary>
    /// A camera that can be connected to through its RTSP address.
    /// </summary>
    public interface IRTSPCamera
    {
        Task<Uri> GetRTSPAddress();
    }
}
