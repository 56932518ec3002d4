/*
 * Stores values under a pair of keys as a dictionary of inner dictionaries, where reading a first
 * key through the indexer creates its inner dictionary on demand.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            // An unseen key gets an empty inner dictionary, so even a read grows Count, and
            // `d[a][b] = v` needs no setup.
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());
            Dictionary<T2, T3> container;
            TryGetValue(key, out container);
            return container;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> tempDictionary;
        TryGetValue(key1, out tempDictionary);
        // A missing first key leaves the out value null, so this check is false and no inner
        // dictionary is created.
        if (tempDictionary == null)
            return false;
        return tempDictionary.ContainsKey(key2);
    }
}
