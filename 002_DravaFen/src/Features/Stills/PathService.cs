using SoldeNia.WPF.Shared.Unsorted;

namespace DravaFen.Features.Stills
{
    /// <summary>
    /// Wraps one path parsing service and a path template; the template can be set but never read
    /// from outside.
    /// </summary>
    public class PathService
    {
        private readonly IPathParsingService pathParsingService;

        public IPathParsingService PathParsingService => pathParsingService;

        public string PathTemplate { private get; set; }

        public int Id { get; }

        public PathService(IPathParsingService pathParsingService, int id)
        {
            this.pathParsingService = pathParsingService;
            Id = id;
        }

        /// <summary>
        /// The path template with its fields filled in for now.
        /// </summary>
        public string GetPath() => pathParsingService.Parse(PathTemplate);

        /// <summary>
        /// Asks the user for a folder; null when the user cancels.
        /// </summary>
        public static string FolderBrowserDialog()
        {
            using var dialog = new System.Windows.Forms.FolderBrowserDialog();
            return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
        }
    }
}
