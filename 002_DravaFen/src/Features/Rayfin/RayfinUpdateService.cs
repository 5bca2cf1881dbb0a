/*
 * Declares a static class, RayfinUpdateService, with three private static read-only strings:
 * BaseAddress, Rom and Updater.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Infrastructure.Versioning;
using SoldeNia.WPF.Shared.Dialogs;
using DravaFen.API.Interfaces;
using DravaFen.Features.Input;
using SymeBex.Converters;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.Rayfin
{
    public static class RayfinUpdateService
    {
        private static readonly string BaseAddress;

        private static readonly string Rom;

        private static readonly string Updater;
    }
}
