using System.IO;

namespace DravaFen.API.Interfaces;

public interface IInspectionFramegrabService
{
    string FilenameTemplate { get; set; }

    string DirectoryTemplate { get; set; }

    DirectoryInfo Directory { get; set; }

    string GetFileExtension();

    event EventHandler<string> FramegrabTaken;

    /// <summary>
    /// Grabs a still of the preview under the service's path templates.
    /// </summary>
    Task TakeFramegrabAsync(SymeBex.FenreRia.Interfaces.IFramegrabbable preview);
}
