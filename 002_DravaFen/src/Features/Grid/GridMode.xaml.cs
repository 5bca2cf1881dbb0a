/*
 * Code-behind for the grid mode view; its constructor only loads the XAML content through
 * InitializeComponent.
 */
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Projects;
using DravaFen.Features.Stills;
using System.Windows;
using System.Windows.Controls;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Shared.Toasts;

namespace DravaFen.Features.Grid
{
    public partial class GridMode
    {
        public GridMode()
        {
            InitializeComponent();
        }
    }
}
