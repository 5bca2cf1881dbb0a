using SoldeNia.Core.Desktop.Infrastructure.ServiceLocation;
using SoldeNia.WPF.Shared.Dispatch.WPF;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.Features.Projects;
using DravaFen.Features.Stills;
using DravaFen.Features.Themes;
using SymeBex.SubCUI.Events;
using SymeBex.SubCUI.Mattes;
using SymeBex.SubCUI.Views;
using System.Windows;
using System.Windows.Controls;
using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Shared.Toasts;

namespace DravaFen.Features.Grid
{
    public partial class GridMode
    {
    }
}
