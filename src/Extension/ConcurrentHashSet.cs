/*
 * A set of distinct items kept as the keys of a ConcurrentDictionary whose byte values are
 * ignored. Add returns false for an item already present, and Remove returns false for one that is
 * absent.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Scada.Extension;

public class ConcurrentHashSet<T> : IEnumerable<T>
{
    private readonly ConcurrentDictionary<T, byte> _dict = new();

    public bool Add(T item)
    {
        return _dict.TryAdd(item, 0);
    }

    public bool Remove(T item)
    {
        return _dict.TryRemove(item, out _);
    }

    public bool IsEmpty => _dict.IsEmpty;

    public IEnumerator<T> GetEnumerator()
    {
        return _dict.Keys.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
