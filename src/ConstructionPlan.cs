/*
 * A ScriptableObject asset that stores a 2D grid of building types plus a center cell. Lookups and
 * enumerations give cells as offsets from that center. GetOffsetTypePair can first rotate the grid
 * in quarter turns, so a plan can be matched or placed at any orientation.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ConstructionPlan", menuName = "Technotopia/ConstructionPlan")]
public class ConstructionPlan : SerializedScriptableObject
{
    [OdinSerialize]
    [PreviouslySerializedAs("offset")]
    private Vector2Int center;
    [OdinSerialize] BuildingType[,] Plan = new BuildingType[3, 3];
    /// <summary>
    /// x bounds the first grid index and y the second, as the checks in GetValue use them.
    /// </summary>
    private Vector2Int size => Plan.GetLength2D();

    private void CreateCard()
    {
        BuildingCard.Create(this);
    }
    private void CreateBuildingType()
    {
        // Only the center cell is filled, and only when it is empty; the new type takes this
        // asset's name.
        if (Plan[center.x, center.y] == null)
        {
            Plan[center.x, center.y] = BuildingType.Create(name);
        }
    }
    public ConstructionPlan CreateDeepCopy(string newNameFormat, string prefabNewNameFormat = null)
    {
        return null;
    }
    public static T CopyAsset<T>(T target, string newNameFormat) where T: UnityEngine.Object
    {
        return default(T);
    }
    public BuildingType GetValue(Vector2Int index)
    {
        // index is relative to center: with center (1,1), index (-1,0) reads Plan[0,1]. Anything
        // outside the grid returns null, the same as an empty cell.
        var globalIndex = index + center;
        if (globalIndex.x < 0 || globalIndex.x >= size.x || globalIndex.y < 0 || globalIndex.y >= size.y)
        {
            return null;
        }
        return Plan[globalIndex.x, globalIndex.y];
    }
    internal IEnumerable<Vector2Int> GetOffsets()
    {
        foreach (var i in Vector2IntAdd.IterateTo(Vector2Int.zero, size))
        {
            if (Plan[i.x, i.y] != null)
            {
                yield return i - center;
            }
        }
    }

    internal IEnumerable<OffsetTypePair> GetOffsetTypePair(int rotateCount = 0)
    {
        // The lambda is chosen by rotateCount % 4, so rotateCount must be non-negative: C# % keeps
        // the sign. For a 3x3 grid, one turn maps cell (0,0) to (0,3-0-1) = (0,2).
        var transform = new Func<Vector2Int, Vector2Int, Vector2Int>[]
        {
            (i, size) => i,
            (i, size) => new Vector2Int(i.y, size.x - i.x - 1),
            (i, size) => new Vector2Int(size.x - i.x - 1, size.y - i.y - 1),
            (i, size) => new Vector2Int(size.y - i.y - 1, i.x),
        }[rotateCount % 4];
        // The center is moved with the same mapping, so offsets stay measured from the same
        // logical cell after rotation. The flag is true for odd turns, where width and height
        // trade places.
        var rotateCenter = transform(center, size);
        var rotatePlan = Plan.Transformate(transform, rotateCount % 2 == 1);
        var size2D = rotatePlan.GetLength2D();
        foreach (var i in Vector2IntAdd.IterateTo(Vector2Int.zero, size2D))
        {
            var item = rotatePlan[i.x, i.y];
            if (item != null)
            {
                yield return new OffsetTypePair
                {
                    Offset = i - rotateCenter,
                    Type = item,
                };
            }
        }
    }

    public struct OffsetTypePair
    {
        public Vector2Int Offset;
        public BuildingType Type;
    }
}
