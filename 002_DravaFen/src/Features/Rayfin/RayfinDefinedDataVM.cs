/*
 * Keeps the latest value of each named field from the camera's data lines in an observable
 * dictionary, and drops any field not refreshed within about a second. Incoming lines and a
 * half-second timer both edit Data and then call OnDataChanged. OnDataChanged refreshes Roll and
 * HasRoll and hands listeners a copy of the dictionary.
 */
using GalaSoft.MvvmLight;
using SymeBex.Extras;
using System;
using System.Collections.Generic;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DravaFen.Features.Rayfin
{
    public class RayfinDefinedDataVM : ObservableObject
    {
        private readonly Timer cleanupTimer;

        //timestamps for removing old data
        private readonly Dictionary<string, DateTime> dataTimestamps = new();
        private readonly RayfinNetworkVM networkVM;
        /// <summary>
        /// With a 1 s ttl swept every 0.5 s, a value is dropped between 1 and 1.5 s after its last
        /// update. A value stamped at 0 s survives a sweep at exactly 1 s, since expiry needs more
        /// than ttl, and goes at the 1.5 s sweep.
        /// </summary>
        private readonly TimeSpan ttl = TimeSpan.FromSeconds(1);
        private readonly TimeSpan cleanupInterval = TimeSpan.FromSeconds(.5);
        #region Members

        bool hasRoll;

        string roll;

        #endregion
        public ObservableDictionary<string, string> Data { get; }

        public RayfinDefinedDataVM(RayfinDataListener dataListener)
        {
            Data = new ObservableDictionary<string, string>();
            dataListener.DataReceived += DataListener_DataReceived;
            cleanupTimer = new Timer(cleanupInterval.TotalMilliseconds);
            cleanupTimer.Elapsed += CleanupTimer_Elapsed;
            cleanupTimer.Start();
        }

        #region Events


        public event EventHandler<IDictionary<string, string>> DataChanged;

        #endregion

        #region Properties

        public bool HasRoll
        {
            get
            {
                return hasRoll;
            }
        }

        public string Roll
        {
            get
            {
                return roll;
            }
        }
        #endregion

        /// <summary>
        /// A line of "Name=value" pairs apart by commas; each value shows until ttl passes with no new one.
        /// </summary>
        private void DataListener_DataReceived(object sender, string line)
        {
            // Splits on the first '=' only, so "Note=a=b" keeps "a=b" as the value; pieces without
            // '=' are skipped, and names and values are trimmed.
            foreach (string[] pair in line.Split(',').Select(p => p.Split('=', 2)).Where(p => p.Length == 2))
            {
                // The timestamps are shared with the timer's thread, hence the lock; a repeated
                // name only refreshes its stamp.
                lock (dataTimestamps)
                {
                    dataTimestamps[pair[0].Trim()] = DateTime.Now;
                }

                Data[pair[0].Trim()] = pair[1].Trim();
            }

            // Called once per line, even when the line gave no pair.
            OnDataChanged();
        }

        private void CleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            List<string> expired;
            lock (dataTimestamps)
            {
                // Expired names are collected and removed from the timestamps under one lock, then
                // removed from Data outside it.
                expired = dataTimestamps.Where(t => DateTime.Now - t.Value > ttl).Select(t => t.Key).ToList();
                expired.ForEach(key => dataTimestamps.Remove(key));
            }

            if (expired.Count > 0)
            {
                expired.ForEach(key => Data.Remove(key));
                OnDataChanged();
            }
        }

        private void OnDataChanged()
        {
            // Roll is the only field read out by name; HasRoll turns false once it expires.
            hasRoll = Data.TryGetValue(nameof(Roll), out roll);
            RaisePropertyChanged(nameof(HasRoll));
            RaisePropertyChanged(nameof(Roll));
            // Listeners get a copy, so later changes to Data don't alter what they received.
            DataChanged?.Invoke(this, Data.ToDictionary(d => d.Key, d => d.Value));
        }
    }
}
