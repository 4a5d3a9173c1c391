/*
 * Wraps a rectangular two-dimensional array so its cells can be read and written either by
 * Vector2Int or by two ints, and builds remapped copies through Transformate. The struct only
 * holds a reference to the array, so copies of the struct share the same cells.
 */
using System;
using UnityEngine;

public struct Array2D<T>
{
    private T[,] self;
    public T[,] Self => self;

    public T this[Vector2Int index]
    {
        get => self[index.x, index.y];
        set => self[index.x, index.y] = value;
    }

    public T this[int x, int y]
    {
        get => self[x, y];
        set => self[x, y] = value;
    }

    public Array2D(T[,] self)
    {
        this.self = self;
    }
    
    public Array2D(int sizeX, int sizeY)
    {
        self = new T[sizeX, sizeY];
    }

    public Array2D(Vector2Int size) : this(size.x, size.y)
    { }

    public Array2D<T> Transformate(Func<Vector2Int, Vector2Int> transformate, bool isFlip) => Transformate((i, _) => transformate.Invoke(i), isFlip);
    
    /// <summary>
    /// Each source index is sent, with the source size, through the mapping into a new array. With
    /// isFlip set, width and height swap, so a 2x3 source gives a 3x2 target. A mapped index
    /// outside the new bounds throws, and target cells that no index reaches keep default values.
    /// </summary>
    public Array2D<T> Transformate(Func<Vector2Int, Vector2Int, Vector2Int> transformate, bool isFlip)
    {
        var size = Self.GetLength2D();
        var newSize = isFlip ? new Vector2Int(size.y, size.x) : size;
        var newArr = new Array2D<T>(newSize);
        foreach(var index in Vector2IntAdd.IterateTo(Vector2Int.zero, size))
        {
            var newIndex = transformate.Invoke(index, size);
            newArr[newIndex] = this[index];
        }
        return newArr;
    }
}
