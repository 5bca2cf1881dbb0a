/*
 * Starts an inspection frame grab on every preview at once and funnels each service's
 * FramegrabTaken event into its own, with itself as the sender.
 */
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.API.Interfaces;
using SymeBex.FenreRia.ViewModels;
using SymeBex.FenreRia.Services;
using System;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;

namespace DravaFen.Features.Inspector
{
    public class MultiFramegrabService
    {
        private readonly IEnumerable<(IInspectionFramegrabService framegrabService, PreviewVM vm)> framegrabServices;
        private RelayCommand takeFramegrabCmd;

        public MultiFramegrabService(IEnumerable<(IInspectionFramegrabService framegrabService, PreviewVM vm)> framegrabServices)
        {
            this.framegrabServices = framegrabServices;
            foreach (var (framegrabService, _) in framegrabServices)
            {
                framegrabService.FramegrabTaken += (s, path) => FramegrabTaken?.Invoke(this, path);
            }
            // The discard lets the command start the grabs and return without waiting for them.
            // The same command is kept in the field and exposed as TakeFrameGrabCmd.
            TakeFrameGrabCmd = takeFramegrabCmd = new RelayCommand(() => _ = TakeFramegrabsAsync());
        }

        /// <summary>
        /// Each service grabs from its preview; each still taken comes back through FramegrabTaken.
        /// </summary>
        public Task TakeFramegrabsAsync()
        {
            return Task.WhenAll(framegrabServices.Select(p => p.framegrabService.TakeFramegrabAsync(p.vm)));
        }

        public event EventHandler<string> FramegrabTaken;

        public RelayCommand TakeFrameGrabCmd { get; }
    }
}
