/*
 * Extension helpers for Vector2Int: neighbor offsets, component operations, lazy enumerations of
 * grid points over rectangles, diamonds, squares, spirals and rings, and value hashing and
 * remapping for two-dimensional arrays. The iterators are built with yield and produce points only
 * as they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Vector2IntAdd
{
    /// <summary>
    /// Order is up, left, down, right, and Around yields neighbors in this order.
    /// </summary>
    public static readonly Vector2Int[] AroundOffsets = { Vector2Int.up, Vector2Int.left, Vector2Int.down, Vector2Int.right };
    public static IEnumerable<Vector2Int> Around(this Vector2Int center)
    {
        foreach (var offset in AroundOffsets)
            yield return offset + center;
    }

    public static Vector2Int Abs(this Vector2Int v) => new (Math.Abs(v.x), Math.Abs(v.y));
    
    public static int ComponentMax(this Vector2Int v) => v.x > v.y ? v.x : v.y;

    public static IEnumerable<Vector2Int> IterateOffsets(this Vector2Int center, IEnumerable<Vector2Int> offsets) => offsets.Select(o => o + center);
    
    /// <summary>
    /// Half-open range, with x in the outer loop and y in the inner one. It yields nothing when
    /// either to component is not greater than the matching from component.
    /// </summary>
    public static IEnumerable<Vector2Int> IterateTo(this Vector2Int from, Vector2Int to)
    {
        for (int x = from.x; x < to.x; x++)
            for (int y = from.y; y < to.y; y++)
                yield return new Vector2Int(x, y);
    }

    /// <summary>
    /// Points within Manhattan distance radius. Radius 1 yields 5 points, and a negative radius
    /// yields none.
    /// </summary>
    public static IEnumerable<Vector2Int> IterateDiamond(this Vector2Int center, int radius)
    {
        for (int x = -radius; x <= radius; x++)
        {
            var rowRadius = radius - Math.Abs(x);
            for(int y = -rowRadius; y <= rowRadius; y++)
                yield return center + new Vector2Int(x, y);
        }
    }

    /// <summary>
    /// end is exclusive, so the square spans center plus or minus radius inclusive and holds
    /// (2r+1)^2 points.
    /// </summary>
    public static IEnumerable<Vector2Int> IterateSquare(this Vector2Int center, int radius)
    {
        var begin = center - Vector2Int.one * radius;
        var end = center + Vector2Int.one * (radius + 1);
        return begin.IterateTo(end);
    }

    /// <summary>
    /// The spiral is unbounded, so Take is what stops it. Its first (2r+1)^2 points fill exactly
    /// the square of radius r, ordered from the center outward.
    /// </summary>
    public static IEnumerable<Vector2Int> IterateSquareFromCenter(this Vector2Int center, int radius)
    {
        var size = SqrSize(radius);
        return IterateSpirall(center).Take(size);
    }

    public static IEnumerable<Vector2Int> IterateSquareFromCenter(this Vector2Int center, int radius, int skipRadius)
    {
        var skipSize = SqrSize(skipRadius);
        var size = SqrSize(radius) - skipSize;
        // Skipping the inner square's count leaves only the ring between skipRadius and radius.
        return IterateSpirall(center).Skip(skipSize).Take(size);
    }

    private static int SqrSize(int radius)
    {
        var width = (radius + radius) + 1;
        return width * width;
    }
    
    /// <summary>
    /// Walks the rectangle's border once, with each corner visited a single time. From (-1,-1) to
    /// (1,1) it yields 8 points: the bottom edge going right, the right edge going up, the top edge
    /// going left and the left edge going down.
    /// </summary>
    public static IEnumerable<Vector2Int> IteratePerimeterTo(this Vector2Int from, Vector2Int to)
    {
        for (int x = from.x; x < to.x; x++)
            yield return new Vector2Int(x, from.y);
        for (int y = from.y; y < to.y; y++)
            yield return new Vector2Int(to.x, y);
        for (int x = to.x; x > from.x; x--)
            yield return new Vector2Int(x, to.y);
        for (int y = to.y; y > from.y; y--)
            yield return new Vector2Int(from.x, y);
    }
    
    public static IEnumerable<Vector2Int> IterateSpirall(this Vector2Int center)
    {
        Vector2Int[] directions = { Vector2Int.right, Vector2Int.down, Vector2Int.left, Vector2Int.up };
        var directionIndex = 0;
        // Adding 0.5 each turn makes the inner loop run 1,1,2,2,3,3,... steps. Each leg length is
        // therefore repeated for two directions, which keeps the spiral square.
        var length = 0.5f;
        var curent = center;
        yield return curent;
        while (true)
        {
            var direction = directions[directionIndex];
            directionIndex = (directionIndex + 1) % directions.Length;
            for (int i = 0; i < length; i++)
                yield return curent += direction;
            length += 0.5f;
        }
    }

    /// <summary>
    /// Yields rings 1 through count around the point but never the point itself, so count 2 gives 8
    /// + 16 points.
    /// </summary>
    public static IEnumerable<Vector2Int> IterateAround(this Vector2Int point, int count)
    {
        var delta = Vector2Int.zero;
        for (var i = 0; i < count; i++)
        {
            delta += Vector2Int.one;
            var begin = point - delta;
            var end = point + delta;
            foreach (var p in begin.IteratePerimeterTo(end))
                yield return p;
        }
    }

    /// <summary>
    /// Equivalent to h1 * 33 XOR h2, which makes the result depend on the order of the cells.
    /// </summary>
    private static int CombineHashCodes(int h1, int h2) => ((h1 << 5) + h1) ^ h2;

    public static int GetHashByValue<T>(this T[,] arr)
    {
        var size = arr.GetLength2D();
        int hashCode = 0;
        for(int i = 0; i < size.x; i++)
        {
            for(int j = 0; j < size.y; j++)
            {
                // Null cells count as 0, so a null cell and an element whose hash is 0 contribute
                // the same.
                int hc = arr[i, j] != null ? arr[i, j].GetHashCode() : 0;
                hashCode = CombineHashCodes(hashCode, hc);
            }
        }
        return hashCode;
    }
    
    public static Vector2Int GetLength2D<T>(this T[,] arr) => new (arr.GetLength(0), arr.GetLength(1));
    /// <summary>
    /// Same remapping as Array2D.Transformate, but it works on a raw array.
    /// </summary>
    public static T[,] Transformate<T>(this T[,] arr, Func<Vector2Int, Vector2Int, Vector2Int> transformate, bool isFlip)
    {
        var size = arr.GetLength2D();
        var newSize = isFlip ? new Vector2Int(size.y, size.x) : size;
        var newArr = new T[newSize.x, newSize.y];
        foreach(var index in Vector2IntAdd.IterateTo(Vector2Int.zero, size))
        {
            var newIndex = transformate.Invoke(index, size);
            newArr[newIndex.x, newIndex.y] = arr[index.x, index.y];
        }
        return newArr;
    }
}
