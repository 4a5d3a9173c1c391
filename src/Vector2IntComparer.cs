/*
 * Compares Vector2Int values by reading their memory as two ints. Equality is element-wise, and
 * the hash combines x's low 16 bits with y shifted into the high bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

internal class Vector2IntComparer : IEqualityComparer<Vector2Int>
{
    const int mask = 65535;
    public bool Equals(Vector2Int a, Vector2Int b)
    {
        var aSpan = AsSpan(ref a);
        var bSpan = AsSpan(ref b);
        return aSpan.SequenceEqual(bSpan);
    }

    /// <summary>
    /// Example: (3,2) hashes to 3 | 131072 = 131075.
    /// </summary>
    public int GetHashCode(Vector2Int a)
    {
        var span = AsSpan(ref a);
        var h1 = span[0] & mask;
        var h2 = span[1] << 16;
        return h1 | h2;
    }

    private static Span<int> AsSpan<T>(ref T val) where T : unmanaged => MemoryMarshal.Cast<T, int>(MemoryMarshal.CreateSpan(ref val, 1));
}
