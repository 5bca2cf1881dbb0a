using DravaFen.Features.Profiles;
using SoldeNia.WPF.Infrastructure.Settings;

namespace SoldeNia.Core.Features.Client;

/// <summary>
/// A stored profile: its shows, kept by id.
/// </summary>
public class Profile
{
    [PrimaryKey]
    public int Id { get; set; }

    public string Name { get; set; }

    public List<ShowConfiguration> Shows { get; set; } = new();
}
