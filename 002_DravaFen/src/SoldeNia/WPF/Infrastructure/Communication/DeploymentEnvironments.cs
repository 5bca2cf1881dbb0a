namespace SoldeNia.WPF.Infrastructure.Communication;

/// <summary>
/// The environment the program is deployed to. Production is the default.
/// </summary>
public enum DeploymentEnvironments
{
    Production
}
