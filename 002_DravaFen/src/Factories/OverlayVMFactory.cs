using DravaFen.ViewModels;
using DravaFen.Services;
using DravaFen.Features.Recording;
using SoldeNia.WPF.Infrastructure.Settings;
using SymeBex.FenreRia.Models;
using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Factories
{
    /// <summary>
    /// Support the creation of ViewModels that require constructor injections
    /// </summary>
    public static class OverlayVMFactory
    {
    }
}
