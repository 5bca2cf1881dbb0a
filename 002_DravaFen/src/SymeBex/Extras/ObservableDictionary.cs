using System.Collections;
using System.Collections.Specialized;

namespace SymeBex.Extras;

/// <summary>
/// A dictionary that tells its bindings when an entry is set or removed.
/// </summary>
public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
{
    private readonly Dictionary<TKey, TValue> items = new();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public TValue this[TKey key]
    {
        set
        {
            lock (items)
            {
                items[key] = value;
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        lock (items)
        {
            return items.TryGetValue(key, out value);
        }
    }

    public bool Remove(TKey key)
    {
        bool removed;
        lock (items)
        {
            removed = items.Remove(key);
        }
        if (removed)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        return removed;
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        lock (items)
        {
            return items.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
