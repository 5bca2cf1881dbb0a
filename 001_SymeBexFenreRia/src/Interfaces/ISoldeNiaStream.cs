using MPLATFORMLib;
using SoldeNia.Standard.Enum;
using System;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// An outgoing stream that takes its frames from a plugin (the preview or a mixer).
    /// </summary>
    public interface ISoldeNiaStream
    {
        event EventHandler Connected;
        event EventHandler Disconnected;
        event EventHandler<bool> IsStartedChanged;

        bool IsStarted { get; }
        TransmissionTypes TransmissionType { get; }
        string TypeDescription { get; }

        Task StartAsync(IMPlugins plugin);

        Task StopAsync();
    }
}
