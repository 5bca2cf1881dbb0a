using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// An input fed from a network stream, which can lose and regain its connection.
    /// </summary>
    public interface IStreamInput
    {
        event EventHandler Connected;
        event EventHandler Disconnected;

        Task StartAsync(string address);

        Task StopAsync();
    }
}
