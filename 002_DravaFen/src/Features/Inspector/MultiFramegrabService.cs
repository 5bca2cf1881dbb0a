using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.API.Interfaces;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Services;
using System;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;

namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// Fans a single frame grab request out to every inspection frame grab service, each paired
    /// with its preview.
    /// </summary>
    public class MultiFramegrabService
    {
        /// <summary>
        /// Each entry couples a frame grab service with the preview it captures from.
        /// </summary>
        private readonly IEnumerable<(IInspectionFramegrabService framegrabService, PreviewVM vm)> framegrabServices;
        private RelayCommand takeFramegrabCmd;

        /// <summary>
        /// Raised with a string for each frame grab taken.
        /// </summary>
        public event EventHandler<string> FramegrabTaken;

        public RelayCommand TakeFrameGrabCmd { get; }
    }
}
