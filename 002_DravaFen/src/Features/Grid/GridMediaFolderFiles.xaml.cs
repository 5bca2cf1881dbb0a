/*
 * Code-behind that only loads the control's XAML content through InitializeComponent.
 */
using SoldeNia.WPF.Shared.Dispatch;
using SymeBex.DVR;


namespace DravaFen.Features.Grid
{
    public partial class GridMediaFolderFiles
    {
        public GridMediaFolderFiles()
        {
            InitializeComponent();
        }
    }
}
