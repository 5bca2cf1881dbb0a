using System;

namespace SymeBex.FenreRia.Models
{
    public partial class MPLink
    {
        /// <summary>
        /// Hooks the SDK's events once, however often it is called; HasSignal follows Connected and
        /// Disconnected while hooked.
        /// </summary>
        private void AttachEventHandler()
        {
            if (isEventHandlerAttached) return;

            OnEventSafe += SoldeNiaFileClass_OnEventSafe;
            Connected += OnSignalFound;
            Disconnected += OnSignalLost;
            isEventHandlerAttached = true;
        }

        /// <summary>
        /// Unhooks the SDK's events; an unhooked link no longer knows of a signal.
        /// </summary>
        private void DetachEventHandler()
        {
            if (!isEventHandlerAttached) return;

            OnEventSafe -= SoldeNiaFileClass_OnEventSafe;
            Connected -= OnSignalFound;
            Disconnected -= OnSignalLost;
            isEventHandlerAttached = false;
            HasSignal = false;
        }

        private void OnSignalFound(object sender, EventArgs e) => HasSignal = true;

        private void OnSignalLost(object sender, EventArgs e) => HasSignal = false;
    }
}
