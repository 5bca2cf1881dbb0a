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
        /// Entries older than ttl (1 s) are due for removal by the cleanup timer.
        /// </summary>
        private readonly TimeSpan ttl = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Half-second interval, shorter than ttl.
        /// </summary>
        private readonly TimeSpan tts = TimeSpan.FromSeconds(.5);
        #region Members

        bool hasRoll;

        string roll;

        #endregion
        public ObservableDictionary<string, string> Data { get; }

        #region Events


        public event EventHandler<IDictionary<string, string>> DataChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Read only; changes only through code inside this class.
        /// </summary>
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
    }
}
