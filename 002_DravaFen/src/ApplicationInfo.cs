/*
 * Collects facts about the running program for saving as a setting: the assembly version, the
 * assembly file's date, and the deployment channel that EnvironmentService reports when each
 * instance is built.
 */
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace DravaFen;

[System.Reflection.Obfuscation(Exclude = true)]
public class ApplicationInfo : SoldeNia.WPF.Shared.Abstractions.ISetting, IId
{
    public string LicenseDetails { get; }

    public string ApplicationTitle { get; } 

    public string Version { get; }

    public DateTime CompileDate { get; }

    /// <summary>
    /// BuildDate always returns the same value as CompileDate.
    /// </summary>
    public DateTime BuildDate => CompileDate;

    /// <summary>
    /// The deployment the program is released to.
    /// </summary>
    public DeploymentEnvironments Channel { get; } = new DravaFen.Services.EnvironmentService().DeploymentEnvironment;

    public ApplicationInfo()
    {
        Version = typeof(ApplicationInfo).Assembly.GetName().Version.ToString();
        // This is read from the file system's last write time, not from data inside the assembly.
        CompileDate = System.IO.File.GetLastWriteTime(typeof(ApplicationInfo).Assembly.Location);
    }

    [PrimaryKey]
    public int Id { get; set; }
}
