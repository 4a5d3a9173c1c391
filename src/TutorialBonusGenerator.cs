/*
 * Turns a fixed 9x9 grid of prefabs and building types into cells centered on the world origin,
 * hands them out through a static instance, and places buildings from construction plans. On Awake
 * it also bans the neighbors of every typed grid cell from a child BonusGenerator. GetNewCell
 * needs Awake to have run first, or Instance is still null.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

internal class TutorialBonusGenerator : SerializedMonoBehaviour
{
    [Serializable]
    private struct BuildingTypeTransformPair
    {
        public BuildingType type;
        public Transform prefab;
    }

    [SerializeField] private Transform emptyBuilding;
    [SerializeField] private BuildingType DataCubeBonus;
    [OdinSerialize] private BuildingType[,] grayTypes;
    [OdinSerialize] private Transform[,] grayPrefabs;

    private static TutorialBonusGenerator Instance;
    public static Cell GetNewCell(Vector2Int position) => Instance.CheckBonus(position);

    /// <summary>
    /// position.z is the number of quarter turns about the y axis, so z = 2 gives a 180 degree
    /// rotation. The same count also selects the plan's offsets.
    /// </summary>
    public static void AddBuilding(Vector3Int position, ConstructionPlan plan)
    {
        var rot = Quaternion.Euler(0, 90, 0);
        var rot2 = Quaternion.identity;
        for(int i = 0; i < position.z; i++)
        {
            rot2 *= rot;
        }
        BuildingManager.FarBuild((Vector2Int)position, plan.GetOffsetTypePair(position.z), rot2);
    }

    public Cell CheckBonus(Vector2Int position) => GetBonus(position);

    /// <summary>
    /// Converts a world position to a grid index by flipping y and adding 4 on both axes, so (1,2)
    /// maps to [5,2] and the origin maps to [4,4]. Positions outside the 9x9 window, or without a
    /// prefab, give null.
    /// </summary>
    private Cell GetBonus(Vector2Int position)
    {
        var indexPos = new Vector2Int(position.x, -position.y);
        indexPos += new Vector2Int(4,4);
        if (indexPos.x < 0 || indexPos.y < 0 || indexPos.x >= 9 || indexPos.y >= 9)
            return null;
        if (grayPrefabs[indexPos.x, indexPos.y] == null)
            return null;
        var cell = new Cell(position, grayPrefabs[indexPos.x, indexPos.y]);
        if(grayTypes[indexPos.x, indexPos.y] != null)
            cell.Add(grayTypes[indexPos.x, indexPos.y], Quaternion.identity);
        return cell;
    }
    
    /// <summary>
    /// True for nonzero positions where both coordinates are multiples of 3; C# % leaves -3 % 3 at
    /// 0, so negative positions pass too.
    /// </summary>
    private static bool CheckPosition(Vector2Int position)
    {
        if (position == Vector2Int.zero)
            return false;
        return position.x % 3 == 0 && position.y % 3 == 0;
    }
    
    /// <summary>
    /// Instance is set before the early return, so GetNewCell works even when there is no
    /// BonusGenerator child.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        var bonusGenerator = GetComponentInChildren<BonusGenerator>(true);
        if (bonusGenerator == null)
            return;

        foreach (var index in Vector2IntAdd.IterateTo(Vector2Int.zero, grayTypes.GetLength2D()))
        {
            if (grayTypes[index.x, index.y] == null)
                continue;
            // Inverse of the GetBonus mapping. Around yields only the four neighbors, so the typed
            // cell itself is not banned.
            var pos = new Vector2Int(index.x - 4, 4 - index.y);
            bonusGenerator.AddBannedPlace(Vector2IntAdd.Around(pos));
        }
    }
}
