/*
 * Wraps a Dictionary so that every read and write runs under a lock on that inner dictionary, and
 * raises change notifications after an entry is set or removed. Notifications are raised after the
 * lock is released, so the lock is not held while handlers run. Every change is reported as a
 * collection Reset plus property changes for Count and the indexer, so bound views reload
 * everything. Enumeration hands out a snapshot list taken under the lock.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SymeBex.Extras;

/// <summary>
/// A dictionary that tells its bindings when an entry is set or removed.
/// </summary>
public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
{
    /// <summary>
    /// Serves both as the storage and as the lock object for every member.
    /// </summary>
    private readonly Dictionary<TKey, TValue> items = new();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    public int Count
    {
        get
        {
            lock (items)
            {
                return items.Count;
            }
        }
    }

    public TValue this[TKey key]
    {
        get
        {
            lock (items)
            {
                return items[key];
            }
        }
        set
        {
            lock (items)
            {
                items[key] = value;
            }
            // Raised on every set, even when the value is the same as before.
            Changed();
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
        // A missing key returns false and raises no notification.
        if (removed)
        {
            Changed();
        }
        return removed;
    }

    /// <summary>
    /// Walks a copy, so entries may be set or removed meanwhile.
    /// </summary>
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        lock (items)
        {
            return items.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private void Changed()
    {
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        // Item[] is the name WPF bindings use for the indexer, so bindings through it refresh.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
    }
}
