namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// A setting that brings its saved members up to date just before it is saved, such as a name kept
/// in place of an object that is not serialized.
/// </summary>
public interface IPrepareToSave
{
    void PrepareToSave();
}
