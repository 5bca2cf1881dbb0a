using MPLATFORMLib;

namespace SymeBex.DVR.Models;

/// <summary>
/// Encodes the frames of a plugin (a preview or a mixer) into a stream.
/// </summary>
public interface IEncoder
{
    Task StartAsync(IMPlugins plugin);

    Task StopAsync();
}
