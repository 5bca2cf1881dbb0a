using SymeBex.FenreRia.Interfaces;

namespace SoldeNia.Core.Features.Client;

public class Channel : IStreamInput
{
    public int Index { get; set; }

    public event EventHandler Connected;

    public event EventHandler Disconnected;
}
