using System;
using System.Collections.Generic;

public static class SysUtil
{
    public static string CreateGUID()
    {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// Shallow copy: keys and values are shared with the source.
    /// </summary>
    public static Dictionary<K, V> CloneDictionary<K, V>(Dictionary<K, V> src)
    {
        return new Dictionary<K, V>(src);
    }
}
