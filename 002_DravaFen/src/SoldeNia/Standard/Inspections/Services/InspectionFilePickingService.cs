/*
 * Offers two commands that start an inspection through the inspector service. One asks the user
 * for a folder in a folder dialog; the other takes the directory as its command parameter, such as
 * an entry of RecentInspections, which is passed straight through from the recent inspection
 * service.
 */
using DravaFen.Features.Inspector;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;

namespace SoldeNia.Standard.Inspections.Services;

/// <summary>
/// Picks the directory of an inspection, a new one or a recent one, and starts the inspection there.
/// </summary>
public class InspectionFilePickingService
{
    private readonly InspectorService inspectorService;
    private readonly RecentInspectionService recentInspectionService;

    public InspectionFilePickingService(InspectorService inspectorService, RecentInspectionService recentInspectionService)
    {
        this.inspectorService = inspectorService;
        this.recentInspectionService = recentInspectionService;
        PickInspectionDirectoryCmd = new RelayCommand(PickInspectionDirectory);
        // The can-execute check disables the command for a null or empty directory.
        OpenRecentInspectionCmd = new RelayCommand<string>(inspectorService.StartInspection, directory => !string.IsNullOrEmpty(directory));
    }

    public RelayCommand PickInspectionDirectoryCmd { get; }

    public RelayCommand<string> OpenRecentInspectionCmd { get; }

    public IReadOnlyList<string> RecentInspections => recentInspectionService.RecentInspections;

    private void PickInspectionDirectory()
    {
        var dialog = new OpenFolderDialog { Title = "Inspection directory" };
        // ShowDialog returns a nullable bool, and only true (a folder was chosen) starts the
        // inspection; a cancelled dialog does nothing.
        if (dialog.ShowDialog() == true)
        {
            inspectorService.StartInspection(dialog.FolderName);
        }
    }
}
