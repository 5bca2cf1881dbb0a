using SoldeNia.Core.Desktop.Services;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using System;
using System.Text.Json.Serialization;
using System.Timers;

namespace DravaFen.Services
{
    public partial class TimedSettingsService
    {
        /// <summary>
        /// The settings store that Save writes to.
        /// </summary>
        private readonly ICRUD settingsCrud;
        private SettingsService settings;
        public event EventHandler? SettingsLoaded;

        /// <summary>
        /// Every timer tick saves, so changes persist without an explicit save action.
        /// </summary>
        private void OnSaveTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Raised with a message when loaded settings cannot be applied.
        /// </summary>
        public event EventHandler<string>? ApplySettingsError;

        private readonly System.Timers.Timer saveTimer;

        public TimedSettingsService(ICRUD settingsCrud, SettingsService settings, TimeSpan saveInterval)
        {
            this.settingsCrud = settingsCrud;
            this.settings = settings;
            saveTimer = new System.Timers.Timer(saveInterval.TotalMilliseconds);
            saveTimer.Elapsed += OnSaveTimerElapsed;
        }

        /// <summary>
        /// Applies the saved copy of each setting, and from then on of each setting as it joins, then
        /// starts the save timer, so that values not yet restored are never saved over the saved ones.
        /// A setting whose saved copy can't be read or applied keeps its values and is reported through
        /// ApplySettingsError; the others still load.
        /// </summary>
        public async Task LoadAsync()
        {
            foreach (ISetting setting in settings.Settings)
            {
                await RestoreAsync(setting);
            }
            settings.Joining += (s, setting) => _ = RestoreAsync(setting);
            saveTimer.Start();
            SettingsLoaded?.Invoke(this, EventArgs.Empty);
        }

        private async Task RestoreAsync(ISetting setting)
        {
            try
            {
                object saved = settingsCrud.Read(setting.GetType(), PrimaryKeyAttribute.KeyOf(setting));
                if (saved is not null)
                {
                    await setting.ApplySettingsAsync(saved);
                }
            }
            catch (Exception e)
            {
                ApplySettingsError?.Invoke(this, $"{setting.GetType().Name} {PrimaryKeyAttribute.KeyOf(setting)}: {e.Message}");
            }
        }

        /// <summary>
        /// Writes every setting to the store under its id, one save at a time (the timer's and the
        /// shutdown's).
        /// </summary>
        public void Save()
        {
            lock (saveTimer)
            {
                foreach (ISetting setting in settings.Settings)
                {
                    (setting as IPrepareToSave)?.PrepareToSave();
                    settingsCrud.Update(setting);
                }
            }
        }
    }
}
