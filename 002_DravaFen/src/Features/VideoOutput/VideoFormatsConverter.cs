using MPLATFORMLib;
using SoldeNia.WPF.Support.Extensions;
using System.Windows.Data;

namespace DravaFen.Features.VideoOutput
{
    /// <summary>
    /// Converts a list of MPlatform video formats for display in bindings.
    /// </summary>
    internal class VideoFormatsConverter : IValueConverter
    {
    }
}
