using System.IO;

namespace DravaFen.API.Interfaces;

public interface IInspectionFramegrabService
{
    string FilenameTemplate { get; set; }

    string DirectoryTemplate { get; set; }

    DirectoryInfo Directory { get; set; }

    string GetFileExtension();

    event EventHandler<string> FramegrabTaken;
}
