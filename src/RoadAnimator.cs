/*
 * Keeps the road network as crossways keyed by grid corner and connects or disconnects
 * neighbouring crossways as ways are added or removed. Static calls go to the live instance and
 * are ignored when there is none. The first added way fixes a car spawn point and starts a loop
 * that spawns random car prefabs there while fewer cars have been spawned than ways exist. In the
 * editor it draws debug output for the registered path parts each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadAnimator : MonoBehaviour
{
    private static RoadAnimator Instance;
    List<PathPart> pathParts = new List<PathPart>();
    Dictionary<Vector2Int, Crossway> crossways = new Dictionary<Vector2Int, Crossway>();
    [SerializeField]
    List<Car> carPrefabs;
    int wayCount = 0;
    PathPart carSpawnPoint = null;



    /// <summary>
    /// Adds four ways around a cell: right and up from its corner, then down and left from the
    /// opposite corner. For position (2,3) these are (2,3)→(3,3), (2,3)→(2,4), (3,4)→(3,3) and
    /// (3,4)→(2,4).
    /// </summary>
    public static void SimpleFill(Vector2Int position)
    {
        AddWay(position, Vector2Int.right);
        AddWay(position, Vector2Int.up);
        AddWay(position + Vector2Int.one, Vector2Int.down);
        AddWay(position + Vector2Int.one, Vector2Int.left);
    }

    public static void AddWay(Vector2Int position, Vector2Int direction)
    {
        if (Instance != null)
        {
            Instance.TryAddWay(position, direction);
        }
    }

    public static void RemoveWay(Vector2Int cellPosition, Vector2Int direction)
    {
        Vector2Int crossPosition = cellPosition;
        // This mirrors SimpleFill, where down and left ways start at position + one, so
        // RemoveWay((2,3), left) removes (3,4)→(2,4). AddWay has no such shift and takes the
        // corner as given.
        if (direction.x < 0 || direction.y < 0)
        {
            crossPosition += Vector2Int.one;
        }
        if (Instance != null)
        {
            Instance.TryRemoveWay(crossPosition, direction);
        }
    }

    void TryRemoveWay(Vector2Int crossPosition, Vector2Int direction)
    {
        // AddCross creates any crossway that is missing, so removing an unknown way still adds
        // entries.
        Crossway cross = AddCross(crossPosition);
        Crossway nextCross = AddCross(crossPosition + direction);

        if (cross.TryDisconect(nextCross))
        {
            wayCount--;
        }
    }

    void TryAddWay(Vector2Int position, Vector2Int direction)
    {
        Crossway cross = AddCross(position);
        Crossway nextCross = AddCross(position + direction);

        // The spawn point is taken from the far end of the first way ever added. The loop is
        // started only this once.
        if (carSpawnPoint == null)
        {
            carSpawnPoint = nextCross.GetAnyIn();
            StartCoroutine(CarSpawnLoop());
        }

        // wayCount changes only when the connect or disconnect reports success, so a repeated way
        // is not counted twice.
        if (cross.TryConnect(nextCross))
        {
            wayCount++;
        }

    }

    public static void AddPathPart(PathPart pathPart)
    {
        if (Instance != null)
        {
            Instance.pathParts.Add(pathPart);
        }
    }

    System.Collections.IEnumerator CarSpawnLoop()
    {
        // carCount only grows, so removing ways lowers the cap on new cars but takes none away.
        int carCount = 0;

        var wait3Second = new WaitForSeconds(3);

        yield return null; // пропустить первый кадр

        while (true)
        {
            if (wayCount > carCount && TrySpawnCar())
            {
                carCount++;
            }
            yield return wait3Second;
        }
    }

    bool TrySpawnCar()
    {
        // When the spawn point is occupied nothing spawns, and the loop tries again three seconds
        // later.
        if (!carSpawnPoint.IsEmpty(null))
        {
            return false;
        }

        int index = Random.Range(0, carPrefabs.Count);
        Car car = Instantiate(carPrefabs[index], transform);
        car.Init(carSpawnPoint);
        return true;
    }

    Crossway AddCross(Vector2Int position)
    {
        // Converts grid to world with 25.6 units per cell on X and Z, so (1,2) maps to (25.6, 0,
        // 51.2).
        Vector3 globalPosition = new Vector3(position.x, 0, position.y) * 12.8f * 2;

        return crossways.GetOrCreate(position, () => new Crossway(globalPosition));
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        // Path debug output is drawn only when running inside the editor.
        if (!Application.isEditor)
        {
            return;
        }
        foreach (var pathPart in pathParts)
        {
            pathPart.Debug();
        }
    }

}
