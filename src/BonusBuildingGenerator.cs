/*
 * Turns queued bonus requests into buildings placed one per frame at positions found by a spiral
 * search around a centre. A position counts only if the fixed checkPlan fits there and the
 * surrounding map matches the footprint of the building being placed, with its central and
 * perimeter types replaced by pattern types. Requests sit in a FIFO task list that the Build
 * coroutine drains. Position enumerators are lazy and read curentBuilding while they run, so the
 * building must be set before the enumerator is advanced. The shared enumerators keep their place
 * in the spiral from one bonus to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class BonusBuildingGenerator : MonoBehaviour
{
    /// <summary>
    /// Plan that must fit at rotation 0 before the pattern match is tried.
    /// </summary>
    [SerializeField] private ConstructionPlan checkPlan;
    [SerializeField] private BuildingType patternCenterType;
    [SerializeField] private BuildingType patternPerimetrType;

    /// <summary>
    /// One quarter turn about the Y axis. A position's z component counts how many of these turns
    /// are applied.
    /// </summary>
    Quaternion left = Quaternion.Euler(0, 90, 0);
    ConstructionPlan curentBuilding;
    /// <summary>
    /// Shared by every StartBonus call, so each new bonus continues the spiral where the last one
    /// stopped.
    /// </summary>
    IEnumerator<Vector3Int> positionEnumerator;
    IEnumerator<Vector3Int> buildingPositionEnumerator;
    public static BonusBuildingGenerator Instance;
    private List<Task> tasks = new List<Task>();

    public static void StartBonus(ConstructionPlan building)
    {
        // Only queues the request. Placement happens on a later frame in Build.
        Instance.TryStartBonus(building, Instance.positionEnumerator);
    }

    public static void ForceStartBonus(ConstructionPlan building, Vector2Int position)
    {
        // Starts a fresh spiral at the given position with no skipped cells, so it does not
        // disturb the shared enumerator.
        var forcePositionEnumerator = Instance.FindValidPositions(position);
        Instance.TryStartBonus(building, forcePositionEnumerator.GetEnumerator());
    }

    private void Test(ConstructionPlan building, int count)
    {
        for (int i = 0; i < count; i++)
        {
            TryStartBonus(building, positionEnumerator);
        }
    }

    void TryStartBuilding(ConstructionPlan building, IEnumerator<Vector3Int> positionEnumerator)
    {
        TryStartBonus(building, buildingPositionEnumerator);
    }

    void TryStartBonus(ConstructionPlan building, IEnumerator<Vector3Int> positionEnumerator)
    {
        tasks.Add(new Task() { Building = building, PositionEnumerator = positionEnumerator});
    }


    void BuildStartBonus(ConstructionPlan building, IEnumerator<Vector3Int> positionEnumerator)
    {
        // Must be assigned before MoveNext, because the lazy search calls
        // GetCurrentBuildingPattern, which reads curentBuilding.
        curentBuilding = building;
        positionEnumerator.MoveNext();
        Vector3Int current = positionEnumerator.Current;
        Quaternion rotation = Quaternion.identity;
        // Rotation is z quarter turns. For example, z = 3 gives 270 degrees, matching the
        // footprint rotation passed to GetOffsetTypePair.
        for (int i = 0; i < current.z; i++) rotation *= left;
        BuildingManager.FarBuild((Vector2Int)current, building.GetOffsetTypePair(current.z), rotation);
        BuildingProgresSaver.Add((Vector2Int)current, building, current.z);
    }

    private struct Task
    {
        public ConstructionPlan Building;
        public IEnumerator<Vector3Int> PositionEnumerator;
    }

    void Awake()
    {
        Instance = this;
        // Skipping the first 100 spiral cells keeps automatic bonuses away from the origin.
        positionEnumerator = FindValidPositions(Vector2Int.zero, 100).GetEnumerator();
        buildingPositionEnumerator = FindValidPositions(Vector2Int.zero, 100).GetEnumerator();

        StartCoroutine(Build());
    }

    IEnumerator Build()
    {
        while (true)
        {
            // Yields before each check, so at most one task is built per frame, oldest first.
            yield return null;
            if (tasks.Count != 0)
            {
                var task = tasks[0];
                BuildStartBonus(task.Building, task.PositionEnumerator);
                tasks.RemoveAt(0);
            }
        }
    }

    public bool IsValidPosition(Vector3Int pos)
    {
        if (!BuildingManager.IsPossible((Vector2Int)pos, checkPlan.GetOffsetTypePair(0)))
            return false;
        // Compares the surroundings against the current building's footprint at rotation pos.z,
        // not against checkPlan.
        return BuildingManager.IsPattern((Vector2Int)(pos), GetCurrentBuildingPattern(pos.z));
    }

    IEnumerable<ConstructionPlan.OffsetTypePair> GetCurrentBuildingPattern(int rotation)
    {
        foreach (var t in curentBuilding.GetOffsetTypePair(rotation))
        {
            var type = t.Type;
            // Capital tiles are matched against patternCenterType, BuildingSenceType tiles against
            // patternPerimetrType, and all others against their own type.
            if (t.Type.IsCapital())
            {
                type = patternCenterType;
            }
            else if (t.Type is BuildingSenceType)
            {
                type = patternPerimetrType;
            }

            yield return new ConstructionPlan.OffsetTypePair() { Offset = t.Offset, Type = type };
        }
    }

    IEnumerable<Vector3Int> FindValidPositions(Vector2Int center, int skipCount = 0)
    {
        foreach (var position in Vector2IntAdd.IterateSpirall(center))
        {
            // The post-decrement skips positions while skipCount is positive. After a hit,
            // skipCount = 6 skips the next six spiral cells (the counter runs 6 down to 1) and
            // checks resume at 0.
            if (skipCount-- <= 0)
            {
                // order by random
                foreach (var rotation in Enumerable.Range(0, 4).OrderBy(_ => Guid.NewGuid()))
                {
                    var position3 = new Vector3Int(position.x, position.y, rotation);
                    if (IsValidPosition(position3))
                    {
                        yield return position3;
                        skipCount = 6;
                        break;
                    }
                }
            }
        }
    }
}
