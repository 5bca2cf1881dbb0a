using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.SubCUI.Controls;
using System.Text.Json.Serialization;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Where each of the grid's tiles sits, by the tile's id. The startup layout is the one saved at
    /// close, which the grid opens with at the next start.
    /// </summary>
    public class GridLayout : IId
    {
        public const int StartupLayoutId = 1;

        [PrimaryKey]
        public int Id { get; set; } = StartupLayoutId;

        public List<SnapItem> Items { get; set; } = new();

        /// <summary>
        /// A layout without tiles is not worth opening with.
        /// </summary>
        [JsonIgnore]
        public bool CanSaveStartup => Items.Count > 0;

        public void SaveAsStartup(ICRUD settings)
        {
            Id = StartupLayoutId;
            settings.Update(this);
        }

        /// <summary>
        /// Moves each tile to its place in the saved startup layout; a tile the layout doesn't know
        /// stays where it is. False when no startup layout was saved.
        /// </summary>
        public bool LoadStartup(ICRUD settings)
        {
            if (settings.Read(typeof(GridLayout), StartupLayoutId) is not GridLayout saved)
            {
                return false;
            }
            foreach (SnapItem item in Items)
            {
                SnapItem place = saved.Items.FirstOrDefault(i => i.Id == item.Id);
                if (place != null)
                {
                    (item.X, item.Y, item.Width, item.Height) = (place.X, place.Y, place.Width, place.Height);
                }
            }
            return true;
        }
    }
}
