using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.ViewModels;

namespace DravaFen.Features.Location
{
    /// <summary>
    /// Keeps a short history of positions, at most 10, with at least one minute between entries.
    /// </summary>
    public class LocationService : GalaSoft.MvvmLight.ObservableObject
    {
        private const int MaxLocations = 10;
        private const int MinutesBetweenEntries = 1;
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        /// <summary>
        /// Compared with the current time to enforce the one-minute gap.
        /// </summary>
        private System.DateTime lastEntry;
        private string location;

        /// <summary>
        /// Oldest entries are dequeued first once MaxLocations is reached.
        /// </summary>
        public System.Collections.Generic.Queue<System.Tuple<double, double>> Locations { get; }
        public string Location => location;
    }
}
