/*
 * Exposes the current project's name, directory and whether its stores are present, read through
 * IProjectContext, and keeps them current by listening to the context's ProjectChanged event. The
 * constructor subscribes and Dispose unsubscribes, so the context keeps a reference to this view
 * model until it is disposed. OpenDialogCmd shows ProjectDetailsControl in a dialog and passes
 * this view model along.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Interop;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Logging;
using SoldeNia.WPF.Shared.Dialogs;
using SoldeNia.WPF.Shared.Projects;
using SoldeNia.WPF.Shared.Toasts;

namespace DravaFen.Features.Projects
{
    public partial class ProjectDetailsVM : ObservableObject, IDisposable, IAsyncDisposable
    {
        private readonly IProjectContext projectContext;

        private readonly IToasterService toaster;

        /// <summary>
        /// The toolkit generates the bindable IsConnected property from this field; the code sets
        /// IsConnected rather than the field, so each change is announced.
        /// </summary>
        [ObservableProperty]
        private bool isConnected;

        private RelayCommand openDialogCmd;

        public ProjectDetailsVM(IProjectContext projectContext, IToasterService toaster)
        {
            this.projectContext = projectContext;
            this.toaster = toaster;
            IsConnected = projectContext.Stores != null;
            projectContext.ProjectChanged += ProjectContext_ProjectChanged;
            // The dialog service is looked up in SimpleIoc each time the command runs, not when
            // the view model is built.
            OpenDialogCmd = openDialogCmd = new RelayCommand(() => SimpleIoc.Default.GetInstance<IDialogService>().ShowDialog(() => new ProjectDetailsControl(), this, "Project"));
        }

        public RelayCommand OpenDialogCmd { get; }

        public string ProjectName => projectContext.ProjectName;

        public string ProjectDirectory => projectContext.ProjectDirectory;

        public void Dispose()
        {
            projectContext.ProjectChanged -= ProjectContext_ProjectChanged;
        }

        public ValueTask DisposeAsync()
        {
            Dispose();
            return ValueTask.CompletedTask;
        }

        private void ProjectContext_ProjectChanged(object sender, EventArgs e)
        {
            IsConnected = projectContext.Stores != null;
            // ProjectName and ProjectDirectory only pass through to the context, so their changes
            // must be announced here by hand.
            OnPropertyChanged(nameof(ProjectName));
            OnPropertyChanged(nameof(ProjectDirectory));
        }
    }
}
