/*
 * Holds the static grid model: a dictionary from cell position to Cell, filled on demand through
 * BonusGenerator. IsPossible or IsValid check a placement, and Build or FarBuild apply it. Both
 * create surrounding cells, apply each part's type with the chosen rotation, update RoadAnimator
 * for capital parts and run PatternChecker over the new footprint. Build also spreads cell
 * availability outward through connected non-empty cells. ApplyPattern routes a pattern's capital
 * parts through Build and applies the rest directly. Container2D maps coordinates onto a 2 by 2
 * array of 32 by 32 cell parts.
 */
using Sirenix.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildingManager
{
    public static int BuildingCount { get; private set; }
    static Quaternion left = Quaternion.Euler(0, 90f, 0);
    /// <summary>
    /// The four quarter turns about Y; ApplyPattern indexes them with RotateCount modulo 4.
    /// </summary>
    static Quaternion[] RotationCases = new Quaternion[]
    {
        Quaternion.identity,
        left,
        left * left,
        left * left * left
    };

    private static Dictionary<Vector2Int, Cell> city = new Dictionary<Vector2Int, Cell>(new Vector2IntComparer());
    /// <summary>
    /// While true, Build applies types but does not spread availability.
    /// </summary>
    public static bool AvailableBlock = false;

    /// <summary>
    /// Clears every static collection here, so a reloaded scene starts with an empty city.
    /// </summary>
    public static void Reset()
    {
        city.Clear();
        ActivateBuildingType.Clear();
        BuildingSenceType.Clear();
        BuildingCount = 0;
    }

    /// <summary>
    /// Requires every footprint cell to exist and accept its part's type. Unlike IsValid, it
    /// ignores availability.
    /// </summary>
    public static bool IsPossible(Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator)
    {
        foreach (var point in planIterator)
        {
            var place = position + point.Offset;
            if (!city.TryGetValue(place, out var cell))
                return false;
            if (!cell.IsValid(point.Type))
                return false;
        }
        return true;
    }

    public static Vector2Int[] GetPositions(BuildingType type)
    {
        return city
            .Where(p => type.Contains(p.Value))
            .Select(p => p.Key)
            .ToArray();
    }

    public static Vector2Int[] GetInactivePositions(ActivateBuildingType type)
    {
        return ActivateBuildingType.GetCels(isEnable: false)
            .Where(c => type.Contains(c))
            .Select(c => c.position)
            .ToArray();
    }

    public static bool IsPattern(Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator)
    {
        return PatternChecker.CheckPattern(city, position, planIterator);
    }

    /// <summary>
    /// Same cell checks as IsPossible, plus at least one capital part on an available cell. A
    /// footprint whose capital parts all sit on unavailable cells fails even if every cell accepts
    /// its type.
    /// </summary>
    public static bool IsValid(Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator)
    {
        bool HasAvailableCell = false;
        foreach (var point in planIterator)
        {
            var place = position + point.Offset;
            if (!city.TryGetValue(place, out var cell))
                return false;
            if (!cell.IsValid(point.Type))
                return false;
            if (point.Type.IsCapital())
                HasAvailableCell = HasAvailableCell || cell.IsAvailable;
        }
        return HasAvailableCell;
    }

    public static void AddBonus(Vector2Int position, BuildingType type, Quaternion rotation)
    {
        BuildingCount++;
        GetOrCreateCell(position).Apply(type, rotation);
    }

    public static void FarBuild(Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator, Quaternion rotation)
    {
        BuildingCount++;
        // Size 5 with border 5 gives an inner size of 0, so the whole 5-wide square around the
        // position is created.
        FillEmpty(position, 5, 5);
        foreach (var point in planIterator)
        {
            var place = position + point.Offset;
            {
                GetOrCreateCell(place).Apply(point.Type, rotation);
                if (point.Type.IsCapital())
                {
                    RoadAnimator.SimpleFill(place);
                    foreach (var road in point.Type.GetRoadBloks(rotation))
                    {
                        RoadAnimator.RemoveWay(place, road);
                    }
                }
            }
        }
        PatternChecker.Check(city, position, planIterator);
    }

    /// <summary>
    /// Unlike FarBuild, this creates a wider area (size 9, inner 4) and spreads availability from
    /// each capital part.
    /// </summary>
    public static void Build(Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator, Quaternion rotation)
    {
        BuildingCount++;
        FillEmpty(position, 9, 5);
        foreach (var point in planIterator)
        {
            var place = position + point.Offset;
            {
                GetOrCreateCell(place).Apply(point.Type, rotation);
                if (point.Type.IsCapital())
                {
                    // Marks the part's cell and its neighbours available; non-empty neighbours
                    // keep spreading through SetAvailable.
                    SetAvailableAround(place);
                    RoadAnimator.SimpleFill(place);
                    // GetRoadBloks takes the same rotation, so removed road ways match the rotated
                    // building.
                    foreach (var road in point.Type.GetRoadBloks(rotation))
                    {
                        RoadAnimator.RemoveWay(place, road);
                    }
                }
            }
        }
        PatternChecker.Check(city, position, planIterator);
    }

    public static void SetAvailableAroundTutorial(Vector2Int from, Vector2Int to)
    {
        foreach (var place in Vector2IntAdd.IterateTo(from, to))
        {
            // A place becomes available when any neighbour is non-empty. Neighbour cells are
            // created while checking, and a null result from BonusGenerator is skipped.
            foreach (var around in Vector2IntAdd.Around(place))
            {
                var cell = GetOrCreateCell(around);
                if (cell == null) continue;
                if (!cell.IsEmpty)
                {
                    GetOrCreateCell(place)?.SetAvailable();
                    break;
                }
            }
        }
    }

    public static void RemoveAvailable(Vector2Int from, Vector2Int to)
    {
        foreach (var place in Vector2IntAdd.IterateTo(from, to))
        {
            GetOrCreateCell(place)?.TryRemoveAvailable();
        }
    }

    private static void SetAvailableAround(Vector2Int place)
    {
        // Together with SetAvailable this is a flood fill. Already-available cells return early,
        // which ends the recursion.
        if (AvailableBlock) return;
        SetAvailable(place);
        foreach(var around in Vector2IntAdd.Around(place))
        {
            SetAvailable(around);
        }
    }

    public static void SetAvailable(Vector2Int place)
    {
        // Cells absent from city are skipped, not created.
        if (!city.TryGetValue(place, out var cell)) return;
        if (cell.IsAvailable) return;
        var isNotEmpty = !cell.IsEmpty;
        cell.SetAvailable();
        // Only non-empty cells pass availability on; an empty cell becomes available but stops the
        // spread.
        if (isNotEmpty) SetAvailableAround(place);
    }

    public static void FillEmptyStart()
    {
        // Creates the starting square of size 10 around the origin with an inner size of 0.
        foreach (var position in Vector2IntAdd.IterateSquareFromCenter(Vector2Int.zero, 10, 0))
        {
            GetOrCreateCell(position);
        }
    }

    public static void FillEmpty(Vector2Int center, int size, int bordedWidth)
    {
        // Creates cells in the square of the given size around center, using size minus
        // bordedWidth as the inner size passed to IterateSquareFromCenter.
        foreach (var position in Vector2IntAdd.IterateSquareFromCenter(center, size, size - bordedWidth))
        {
            GetOrCreateCell(position);
        }
    }

    public static void ApplyPattern(Vector2Int position, SimplePattern simplePattern)
    {
        // RotateCount 5 gives index 1, a 90 degree turn.
        var rotate = RotationCases[simplePattern.RotateCount % 4];
        var pairGroups = simplePattern.GetOffsetEffectPair().GroupBy(p => p.Type.IsCapital());

        var roadGroup = pairGroups.FirstOrDefault(g => g.Key);
        var emptyGroup = pairGroups.FirstOrDefault(g => !g.Key);

        // Non-capital parts are applied to cells directly, with no building count, availability or
        // road update.
        if (emptyGroup != null)
            foreach (var point in emptyGroup)
            {
                var place = point.Offset + position;
                GetOrCreateCell(place).Apply(point.Type, rotate);
            }
        // Capital parts go through Build, which counts a building, spreads availability and runs
        // the pattern check.
        if (roadGroup != null)
            Build(position, pairGroups.First(g => g.Key), rotate);
    }

    private static Cell GetOrCreateCell(Vector2Int position)
    {
        return GetOrCreateCell(position, out _);
    }

    /// <summary>
    /// isGet is true only when the cell already existed. A null from BonusGenerator is not stored,
    /// so the next call asks again.
    /// </summary>
    private static Cell GetOrCreateCell(Vector2Int position, out bool isGet)
    {
        isGet = true;
        if (city.TryGetValue(position, out var cell))
            return cell;
        isGet = false;
        var newCell = BonusGenerator.GetNewCell(position);
        if (newCell != null)
            city.Add(position, newCell);
        return newCell;
    }
}

public class Container2D
{
    /// <summary>
    /// Four parts, one per cell of a 2 by 2 layout; parts are allocated on first access.
    /// </summary>
    Cell[][] map = new Cell[4][];
    private const int mapWidthPow = 1;
    private const int mapWidth = 1 << mapWidthPow;
    private const int mapWidthHalf = mapWidth >> 1;
    private const int partWidthPow = 5;
    private const int partWidth = 1 << partWidthPow;
    private const int partCapasity = partWidth * partWidth;
    private const int partIndexMask = 63;
    /// <summary>
    /// Shifts coordinates by one part width so -32..31 maps to 0..63 on each axis.
    /// </summary>
    private const int offset = partWidth;

    private Cell GetCell(Vector2Int position, Func<Cell> createNewCell)
    {
        int x = position.x + offset; int y = position.y + offset;
        // Ensures the part covering this cell is allocated before the new cell is created.
        GetPart(x, y);
        return createNewCell();
    }

    private Cell[] GetPart(int x, int y)
    {
        const int shift = partWidthPow;
        x >>= shift;
        y >>= shift;
        // Row-major part index: position (0,0) becomes (32,32), then part (1,1), giving index 1 +
        // (1 << 1) = 3.
        int index = (x + (y << mapWidthPow));
        return map[index] ?? (map[index] = new Cell[partCapasity]);
    }
}
