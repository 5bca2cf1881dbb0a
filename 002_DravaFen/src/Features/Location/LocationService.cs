/*
 * Tracks the position reported by the live feed. Each pair that parses becomes the current
 * location text and, at most once a minute, an entry in a history capped at ten. Feed callbacks
 * are passed to the preview input dispatcher before AddLocation runs, so the queue and the
 * notifications for feed data are handled on that dispatcher.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Shared.Dispatch;
using DravaFen.ViewModels;

namespace DravaFen.Features.Location
{
    public class LocationService : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// Locations never holds more than this; the oldest entry is dropped to make room.
        /// </summary>
        private const int MaxLocations = 10;
        private const int MinutesBetweenEntries = 1;
        private readonly SoldeNia.WPF.Shared.Dispatch.IDispatcher dispatcher;
        /// <summary>
        /// The time of the last entry that joined Locations, not of the last position seen.
        /// </summary>
        private System.DateTime lastEntry;
        private string location;

        public System.Collections.Generic.Queue<System.Tuple<double, double>> Locations { get; } = new();
        public string Location => location;

        /// <summary>
        /// Follows the telemetry position of the live feed.
        /// </summary>
        public LocationService(GlobalSettingsVM globalSettings)
        {
            dispatcher = SoldeNia.WPF.Shared.Unsorted.DispatcherProviderExtensions.UsePreviewInputDispatcher();
            SymeBex.FenreRia.Utilities.LiveFeedManager.Instance.OnDataChanged += (date, time, lat, lon, data) =>
            {
                // Parsed with the invariant culture, so "." is read as the decimal point whatever
                // the system locale is; a pair is ignored when either value fails to parse.
                if (double.TryParse(lat, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double latitude)
                    && double.TryParse(lon, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double longitude))
                {
                    SoldeNia.WPF.Shared.Unsorted.DispatcherProviderExtensions.InvokeOrRun(dispatcher, () => AddLocation(latitude, longitude, System.DateTime.Now));
                }
            };
        }

        /// <summary>
        /// The position becomes the current location; it joins the history only a minute or more
        /// after the entry before, the oldest entry leaving once there are MaxLocations.
        /// </summary>
        public void AddLocation(double latitude, double longitude, System.DateTime time)
        {
            // F6 keeps six decimals; for example, 51.5 and -0.1276 become "51.500000, -0.127600".
            location = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F6}, {1:F6}", latitude, longitude);
            RaisePropertyChanged(nameof(Location));
            // The first position always enters the history. After that, a position 30 seconds
            // after the last entry only updates Location, while one 60 seconds or more after it
            // joins the history.
            if (Locations.Count > 0 && time - lastEntry < System.TimeSpan.FromMinutes(MinutesBetweenEntries))
            {
                return;
            }
            // Checked before Enqueue, so a full queue goes from 10 back to 10 and never reaches
            // 11.
            if (Locations.Count == MaxLocations)
            {
                Locations.Dequeue();
            }
            Locations.Enqueue(System.Tuple.Create(latitude, longitude));
            lastEntry = time;
            RaisePropertyChanged(nameof(Locations));
        }
    }
}
