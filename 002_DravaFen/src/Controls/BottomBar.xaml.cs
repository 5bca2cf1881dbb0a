using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.WPF.Shared.Dispatch;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using SymeBex.Messaging.Models;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for BottomBar.xaml
    /// </summary>
    public partial class BottomBar : UserControl
    {
        public BottomBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A frame grab of the priority video: the grab's wizard opens and closes at once.
        /// </summary>
        void FrameGrab_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new DVRWizardOpened { LaunchType = DVRWizardOpened.WizardLaunchType.FrameGrabber });
            WeakReferenceMessenger.Default.Send(new DVRWizardClosed());
        }

        void Capture_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new DVRWizardOpened { LaunchType = DVRWizardOpened.WizardLaunchType.Wizard });
        }
    }
}
