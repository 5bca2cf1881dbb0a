using MPLATFORMLib;
using SoldeNia.WPF.Support.Extensions;
using System.Windows.Data;

namespace DravaFen.Features.VideoOutput
{
    /// <summary>
    /// Converts a single MPlatform video format for display in bindings.
    /// </summary>
    internal class VideoFormatConverter : IValueConverter
    {
    }
}
