namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// A store of saved objects, kept by type and by the id of their [PrimaryKey] property.
/// </summary>
public interface ICRUD
{
    /// <summary>
    /// The object saved under the id, or null when there is none.
    /// </summary>
    object Read(Type type, int id);

    /// <summary>
    /// Every object saved for the type, in id order.
    /// </summary>
    IEnumerable<object> ReadAll(Type type);

    /// <summary>
    /// Saves the object under its id, in place of what was saved there before.
    /// </summary>
    void Update(object item);

    void Delete(Type type, int id);
}
