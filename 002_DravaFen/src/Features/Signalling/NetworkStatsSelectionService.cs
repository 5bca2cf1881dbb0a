using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SymeBex.DVR.VSR5000Files;
using System.Windows.Interop;
using SoldeNia.WPF.Shared.Projects;
using SymeBex.Threading;
using AdvTools;
using System.Windows.Threading;
using DravaFen.Video;
using SymeBex.DVR.MediaPuba;
using SymeBex.DVR.SDI.BFDRaws.Definitions.UYVY420ETC;
using SymeBex.DVR.VSR5000Files.Videos.VSR5000v2;
using com.teldevel.cps.rt;
using System.Timers;
using SymeBex.DVR.SDI.BFDMKV;
using SoldeNia.WPF.Shared.TimeSource;
using SymeBex.DVR.RawVideo;
using SymeBex.DVR.Utils;
using SoldeNia.WPF.Features.DataDefinition;
using SymeBex.SubCUI.Buttons;
using SymeBex.SubCUI.BindingConverters;
using SoldeNia.WPF.Features.ContextMenus;
using SymeBex.SubCUI.WindowManagement;
using SoldeNia.WPF.Shared.Unsorted;
using SoldeNia.Core.Interfaces;
using static DravaFen.ShareDeclarations;
using System.Windows.Media.Animation;
using SymeBex.SubCUI.WindowManagement.GenericContextMenuVM;
using DravaFen.Video.VideoAvailability;
using SymeBex.SubCUI.FolderManagement;
using SymeBex.FenreRia.Services;

namespace DravaFen.Features.Signalling
{
    /// <summary>
    /// Selection logic sits apart from the statistics themselves and works through a single stats
    /// service instance.
    /// </summary>
    public class NetworkStatsSelectionService
    {

        /// <summary>
        /// Read-only, so every selection made by this instance reads from the same statistics
        /// source and never switches to another.
        /// </summary>
        private readonly NetworkStatsService networkStats;

    }
}
