/*
 * A static class that declares no members, so it offers nothing to call.
 */
using DravaFen.ViewModels;
using SoldeNia.WPF.Infrastructure.Settings;
using SymeBex.FenreRia.Interfaces;

namespace DravaFen.Factories
{
    public static class CloudStreamingFactory
    {
    }
}
