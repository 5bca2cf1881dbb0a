/*
 * Code-behind for ProjectDetailsControl; the constructor only loads its XAML layout through
 * InitializeComponent, so the control's behaviour lives in markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.TimeSource;
using DravaFen.ViewModels;

namespace DravaFen.Features.Projects
{
    /// <summary>
    /// Interaction logic for ProjectDetailsControl.xaml
    /// </summary>
    public partial class ProjectDetailsControl : UserControl
    {
        public ProjectDetailsControl()
        {
            InitializeComponent();
        }
    }
}
