using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Services
{
    /// <summary>
    /// Exposes the deployment environment, which defaults to Production.
    /// </summary>
    public class EnvironmentService : ObservableObject
    {
        private DeploymentEnvironments deploymentEnvironments = DeploymentEnvironments.Production;

        public EnvironmentService()
        {
            DisplayEnvironment = deploymentEnvironments.ToString();
        }

        public DeploymentEnvironments DeploymentEnvironment => deploymentEnvironments;
        /// <summary>
        /// Display form of the environment for the UI.
        /// </summary>
        public string DisplayEnvironment { get; }
    }
}
