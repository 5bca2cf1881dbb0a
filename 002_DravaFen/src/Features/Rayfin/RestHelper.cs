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
    }
}
