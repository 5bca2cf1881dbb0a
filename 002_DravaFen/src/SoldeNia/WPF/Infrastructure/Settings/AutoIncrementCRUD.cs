namespace SoldeNia.WPF.Infrastructure.Settings;

/// <summary>
/// Keeps objects of one type in a store and hands out their ids: a new object gets the id after the
/// highest one saved, so ids go on in order across restarts.
/// </summary>
public class AutoIncrementCRUD<T> where T : class
{
    private readonly ICRUD crud;
    private readonly object sync = new();

    public AutoIncrementCRUD(ICRUD crud)
    {
        this.crud = crud;
    }

    /// <summary>
    /// Saves the item under the next id, sets that id on its [PrimaryKey] property and returns it.
    /// The first id is 1.
    /// </summary>
    public int Create(T item)
    {
        lock (sync)
        {
            int id = ReadAll().Select(PrimaryKeyAttribute.KeyOf).DefaultIfEmpty(0).Max() + 1;
            PrimaryKeyAttribute.SetKey(item, id);
            crud.Update(item);
            return id;
        }
    }

    public T Read(int id) => (T)crud.Read(typeof(T), id);

    public IEnumerable<T> ReadAll() => crud.ReadAll(typeof(T)).Cast<T>();

    public void Update(T item) => crud.Update(item);

    public void Delete(int id) => crud.Delete(typeof(T), id);
}
