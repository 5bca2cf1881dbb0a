namespace SoldeNia.WPF.Shared.Unsorted;

/// <summary>
/// An object with an integer id, such as a setting saved by id.
/// </summary>
public interface IId
{
    int Id { get; set; }
}
