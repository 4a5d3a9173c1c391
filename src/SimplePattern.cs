/*
 * Holds a building layout grid, a parallel grid of effects and a center cell, and produces rotated
 * and transposed copies of both grids together. Cells are addressed relative to the center, so the
 * indexer, GetEffect and the offset pair enumerations all use positions measured from it. Rotate
 * counts the quarter turns it has applied, while Equals and Comparer judge patterns only by size,
 * center and layout cells, which makes them usable for removing duplicate orientations in a set or
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct SimplePattern
{
    public int RotateCount { get; private set; }
    public BuildingType this[Vector2Int index]
    {
        get => GetValue(index);
    }
    
    public SimplePattern(BuildingType[,] pattern, BuildingType[,] effect, Vector2Int center, BuildingPattern basePattern) : 
        this(new Array2D<BuildingType>(pattern), new Array2D<BuildingType>(effect), center, basePattern, 0)
    { }

    public SimplePattern(Array2D<BuildingType> pattern, Array2D<BuildingType> effect, Vector2Int center, BuildingPattern basePattern, int rotateCount = 0)
    {
        this.pattern = pattern;
        this.effect = effect;
        this.center = center;
        size = new Vector2Int(pattern.Self.GetLength(0), pattern.Self.GetLength(1));
        BasePattern = basePattern;
        RotateCount = rotateCount;
    }
    
    /// <summary>
    /// Reads the layout grid at the stored center index, which is an absolute grid index, unlike
    /// the relative indexer.
    /// </summary>
    public BuildingType GetCenter() => pattern[center];
    
    public SimplePattern Rotate()
    {
        // Quarter-turn mapping with swapped bounds: in a 2x3 grid, (0,0) goes to (0,1) and (1,2)
        // goes to (2,0), both inside the new 3x2 grid. The center moves by the same rule, so it
        // stays on the same cell.
        Vector2Int Rotate(Vector2Int i, Vector2Int size) => new (i.y, size.x - i.x - 1);

        var newCenter = Rotate(center, size);
        var newMat = pattern.Transformate(Rotate, true);
        var newEffect = effect.Transformate(Rotate, true);
        return new SimplePattern(newMat, newEffect, newCenter, BasePattern, RotateCount + 1);
    }
    
    public SimplePattern Transpose()
    {
        // Mirrors across the diagonal. The new pattern is built without a rotate count, so its
        // RotateCount starts again at 0.
        Vector2Int Swap(Vector2Int i) => new (i.y, i.x);
        
        var newCenter = Swap(center);
        var newMat = pattern.Transformate(Swap, true);
        var newEffect = effect.Transformate(Swap, true);
        return new SimplePattern(newMat, newEffect, newCenter, BasePattern);
    }
    
    /// <summary>
    /// Compares only size, center and layout cells; the effect grid, BasePattern and RotateCount
    /// are ignored. Size is checked first so the cell loop never indexes outside b.
    /// </summary>
    public bool Equals(SimplePattern b)
    {
        if (size != b.size) return false;
        if (center != b.center) return false;
        foreach (var index in Vector2IntAdd.IterateTo(Vector2Int.zero, size))
        {
            if (pattern[index] != b.pattern[index])
                return false;
        }
        return true;
    }

    public IEnumerable<ConstructionPlan.OffsetTypePair> GetOffsetEffectPair() => GetOffsetPair(effect);
    
    public IEnumerable<ConstructionPlan.OffsetTypePair> GetOffsetValuePair() => GetOffsetPair(pattern);
    
    /// <summary>
    /// Skips null cells and yields each remaining cell's index minus the center, so with center
    /// (1,1) the cell at (0,2) gives offset (-1,1).
    /// </summary>
    private IEnumerable<ConstructionPlan.OffsetTypePair> GetOffsetPair(Array2D<BuildingType> array)
    {
        foreach (var item in Vector2IntAdd.IterateTo(Vector2Int.zero, this.size))
        {
            var type = array[item];
            if (type == null) continue;
            yield return new ConstructionPlan.OffsetTypePair
            {
                Offset = item - center,
                Type = type,
            };
        }
    }
    
    /// <summary>
    /// The relative index is shifted back to an absolute one: with center (1,1), index (-1,0) reads
    /// cell (0,1). Anything outside the grid returns null, not an exception.
    /// </summary>
    private BuildingType GetValue(Vector2Int index)
    {
        var offset = index + center;
        if (offset.x >= 0 && offset.x < size.x && offset.y >= 0 && offset.y < size.y)
            return pattern[offset];
        return null;
    }

    public BuildingType GetEffect(Vector2Int index)
    {
        var offset = index + center;
        if (offset.x >= 0 && offset.x < size.x && offset.y >= 0 && offset.y < size.y)
            return effect[offset];
        return null;
    }
    
    public override string ToString()
    {
        return center.ToString();
    }

    public BuildingPattern BasePattern;
    private Array2D<BuildingType> pattern;
    private Array2D<BuildingType> effect;
    Vector2Int center;
    Vector2Int size;
    
    public struct Comparer : IEqualityComparer<SimplePattern>
    {
        public bool Equals(SimplePattern x, SimplePattern y) => x.Equals(y);

        /// <summary>
        /// Combines the center hash with a cell-by-cell hash of the layout, which uses the same
        /// fields as Equals, so patterns that compare equal also hash equal.
        /// </summary>
        public int GetHashCode(SimplePattern obj) => obj.center.GetHashCode() + 17 * obj.pattern.Self.GetHashByValue();
    }
}
