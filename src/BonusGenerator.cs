/*
 * Decides the contents of each newly generated map cell. Cells whose coordinates are both
 * multiples of three, apart from the origin, get the data cube bonus. Other cells may get a random
 * gray building, and that building then bans its surrounding cells from getting gray buildings
 * too. The random source is created on first use and is shared across all cells.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;


class BonusGenerator : SerializedMonoBehaviour
{
    [SerializeField] private Transform emptyBuilding;
    [SerializeField] private BuildingType DataCubeBonus;
    /// <summary>
    /// Candidate gray buildings, each pairing a building type with the prefab used for its cell.
    /// </summary>
    [OdinSerialize] private List<BuildingTypeTransformPair> grayBuildings;

    [System.Serializable]
    private struct BuildingTypeTransformPair
    {
        public BuildingType type;
        public Transform prefab;
    }

    static BonusGenerator Instance;

    public static Cell GetNewCell(Vector2Int position)
    {
        // With no instance in the scene, cell creation is handed to TutorialBonusGenerator.
        if (!Instance)
            return TutorialBonusGenerator.GetNewCell(position);
        return Instance.CheckBonus(position);
    }

    /// <summary>
    /// Cells where gray buildings may not appear. It is seeded in Awake and grown each time a gray
    /// building is placed.
    /// </summary>
    private HashSet<Vector2Int> bannedGrayPosition = new HashSet<Vector2Int>(new Vector2IntComparer());


    public Cell CheckBonus(Vector2Int position)
    {
        Cell cell;
        if (random == null) { random = FixRandom.Create(); random.Skip(150); } // after GameStarter.Awake counts the run
        // The data cube check comes first, so a grid cell never receives a gray building.
        if (CheckPosition(position) && Instance.DataCubeBonus)
        {
            cell = new Cell(position, emptyBuilding);
            cell.Add(Instance.DataCubeBonus, Quaternion.identity);
        }
        else if (!bannedGrayPosition.Contains(position) && random.DiceLess(0.2f))
        {
            var grayBuilding = GetRandomGrayBuilding();
            cell = new Cell(position, grayBuilding.prefab);
            cell.Add(grayBuilding.type, Quaternion.identity);
            // Banning the surrounding cells keeps gray buildings from being placed next to each
            // other.
            AddBannedPlace(position.Around());
        }
        else
        {
            cell = new Cell(position, emptyBuilding);
        }
        return cell;
    }

    private BuildingTypeTransformPair GetRandomGrayBuilding()
    {
        return random.Element(grayBuildings);
    }

    private static bool CheckPosition(Vector2Int position)
    {
        if (position == Vector2Int.zero)
            return false;
        // Works for negative coordinates too, because C# remainder of -3 by 3 is 0. For example,
        // (6, -3) qualifies and (3, 4) does not.
        return position.x % 3 == 0 && position.y % 3 == 0;
    }

    private FixRandom random;

    void Awake()
    {
        Instance = this;
        // The origin and its surrounding cells never receive gray buildings.
        AddBannedPlace(Vector2Int.zero);
        AddBannedPlace(Vector2Int.zero.Around());
    }

    public void AddBannedPlace(Vector2Int position)
    {
        bannedGrayPosition.Add(position);
    }

    public void AddBannedPlace(IEnumerable<Vector2Int> positions)
    {
        foreach (var position in positions)
            bannedGrayPosition.Add(position);
    }
}
