/*
 * One column of the shadowcasting sweep: the tiles at a depth (x in quadrant coordinates) that lie
 * between the start and end slopes, and the step to the next depth within the sight range.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColumnIterator
{
    public int depth;
    public float startSlope;
    public float endSlope;
    private int sightRange;

    public ColumnIterator(int depth, int sightRange, float startSlope, float endSlope)
    {
        this.depth = depth;
        this.sightRange = sightRange;
        this.startSlope = startSlope;
        this.endSlope = endSlope;
    }

    public IEnumerable<Vector2Int> GetTiles()
    {
        int min = Mathf.FloorToInt(depth * startSlope + 0.5f);
        int max = Mathf.CeilToInt(depth * endSlope - 0.5f);
        for (int y = min; y <= max; y++)
        {
            yield return new Vector2Int(depth, y);
        }
    }

    public bool IsProceedable()
    {
        return depth < sightRange;
    }

    public void ProceedIfPossible()
    {
        if (IsProceedable())
        {
            depth++;
        }
    }
}
