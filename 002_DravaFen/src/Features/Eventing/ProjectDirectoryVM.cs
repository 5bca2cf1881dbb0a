/*
 * Offers a command that asks for a directory name in a dialog and creates that directory in the
 * open project plan.
 */
using SoldeNia.WPF.Features.Eventing.ViewModels;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.WPF.Shared.Dialogs;
using GalaSoft.MvvmLight;

namespace DravaFen.Features.Eventing;

public class ProjectDirectoryVM
{
    private readonly ProjectPlanVM vm;
    private readonly IDialogService dialog;
    private RelayCommand showNewDirectoryCmd;

    public ProjectDirectoryVM(ProjectPlanVM vm, IDialogService dialog)
    {
        this.vm = vm;
        this.dialog = dialog;
        ShowNewDirectoryCmd = showNewDirectoryCmd = new RelayCommand(() =>
        {
            // The name is cleared first so an earlier entry is not reused; a cancelled or blank
            // entry creates nothing, and a kept name is trimmed.
            DirectoryName = null;
            if (this.dialog.ShowDialog(() => new NewDirectoryDialog(), this, "New directory") && !string.IsNullOrWhiteSpace(DirectoryName))
            {
                this.vm.CreateDirectory(DirectoryName.Trim());
            }
        }, () => this.vm.IsProjectOpen);
    }

    public RelayCommand ShowNewDirectoryCmd { get; }

    public string DirectoryName { get; set; }
}
