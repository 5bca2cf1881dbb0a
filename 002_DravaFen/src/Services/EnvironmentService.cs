/*
 * Exposes the deployment environment, fixed at Production, and its name as text.
 * DisplayEnvironment is taken once in the constructor and never changes.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Communication;

namespace DravaFen.Services
{
    public class EnvironmentService : ObservableObject
    {
        private DeploymentEnvironments deploymentEnvironment = DeploymentEnvironments.Production;

        public EnvironmentService()
        {
            DisplayEnvironment = deploymentEnvironment.ToString();
        }

        public DeploymentEnvironments DeploymentEnvironment => deploymentEnvironment;
        public string DisplayEnvironment { get; }
    }
}
