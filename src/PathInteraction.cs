/*
 * Handles one car's reservations on the path graph. It registers the car on the parts it holds,
 * picks the next part at crossways, and sets the car's index, which Car turns into acceleration.
 * After entering a part it looks one part ahead. A coroutine keeps the car braking (index 10)
 * until that part, and up to two crossway parts beyond it, are free. It then reserves them and
 * lets the car accelerate (index 0). A car's index on a part is its place in that part's car list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PathInteraction
{
    private Car self;
    /// <summary>
    /// Maps each reserved part to this car's place in that part's car list.
    /// </summary>
    private Dictionary<PathPart, int> interactedPathPartsIndex = new Dictionary<PathPart, int>(4);
    private Quaternion TargetDirection;
    private PathPart next;
    private int carindexPriv = 1000;

    /// <summary>
    /// Marks that no direction is chosen. While it is set, choices fall back to the first valid
    /// next part.
    /// </summary>
    static Quaternion nonDirection = Quaternion.Euler(180, 0, 0);

    /// <summary>
    /// Reserves the spawn part before RecalculateCarIndex runs, because Max throws on an empty
    /// dictionary.
    /// </summary>
    public PathInteraction(PathPart carSpawnPoint, Car car)
    {
        AddPartPath(carSpawnPoint);
        self = car;
        RecalculateCarIndex();
        next = ChooseNextPart(carSpawnPoint);
        self.StartCoroutine(WaitFree(next));
    }

    /// <summary>
    /// Leaving a part outside a crossway releases every reservation. Leaving a crossway part
    /// releases only that part and keeps the reservations ahead. Since a reserved next part is
    /// chosen first, curentPart normally equals next.
    /// </summary>
    public PathPart GetNextPart(PathPart privPart)
    {
        if (privPart.Crossway == null)
        {
            foreach (var pair in interactedPathPartsIndex)
            {
                pair.Key.RemoveCar(this);
            }
            interactedPathPartsIndex.Clear();
        }
        else
        {
            interactedPathPartsIndex.Remove(privPart);
            privPart.RemoveCar(this);
        }
        var curentPart = ChooseNextPart(privPart);
        if (next != null && next != curentPart)
        {
            Debug.Log("!!");
        }
        AddPartPath(curentPart);
        next = ChooseNextPart(curentPart);
        self.StartCoroutine(WaitFree(next));
        return curentPart;
    }

    /// <summary>
    /// Checks once per frame until the parts ahead are free.
    /// </summary>
    IEnumerator WaitFree(PathPart next)
    {
        self.SetIndex(10);
        carindexPriv = 10;
        while (!CheckPartPathNext(next))
        {
            yield return null;
        }
        AddPartPathNext(next);
        self.SetIndex(0);
        carindexPriv = 0;
    }

    private PathPart ChooseNextPart(PathPart curentPart)
    {
        // A next part that is already reserved wins, so the car follows the route reserved by
        // AddPartPathNext.
        var interactedPath = curentPart.NextPaths.Where(p => interactedPathPartsIndex.ContainsKey(p)).FirstOrDefault();
        if (interactedPath != null)
        {
            return interactedPath;
        }
        if (curentPart.Crossway != null)
        {
            var alldirections = curentPart.Crossway.GetValidDirections(curentPart);
            if (alldirections.Length == 0)
            {
                TargetDirection = nonDirection;
                return GetNextByValidPart(curentPart);
            }
            TargetDirection = alldirections[UnityEngine.Random.Range(0, alldirections.Length)];
        }
        if (TargetDirection == nonDirection)
        {
            return GetNextByValidPart(curentPart);
        }
        return GetNextByDirectionPart(curentPart);
    }

    /// <summary>
    /// Walks at most three parts and stops as free at the first part that is not a crossway part.
    /// This means a car enters a crossway only when it can reserve its way through.
    /// </summary>
    private bool CheckPartPathNext(PathPart pathPart)
    {
        var curr = pathPart;
        for (int i = 0; i < 3; i++)
        {
            if (!curr.IsEmpty(this))
            {
                return false;
            }
            if (!curr.IsCrossway)
            {
                return true;
            }
            curr = ChooseNextPart(curr);
        }
        return true;
    }

    /// <summary>
    /// Reserves the same parts that CheckPartPathNext walked, stopping after the first part that is
    /// not a crossway part.
    /// </summary>
    private void AddPartPathNext(PathPart pathPart)
    {
        var curr = pathPart;
        for (int i = 0; i < 3; i++)
        {
            AddPartPath(curr);
            if (!curr.IsCrossway)
            {
                break;
            }
            curr = ChooseNextPart(curr);
        }
    }

    private void AddPartPath(PathPart pathPart)
    {
        if (!interactedPathPartsIndex.ContainsKey(pathPart))
        {
            interactedPathPartsIndex.Add(pathPart, pathPart.AddCar(this));
        }
    }

    /// <summary>
    /// Needs at least one valid next part, since First throws otherwise.
    /// </summary>
    private PathPart GetNextByValidPart(PathPart from)
    {
        return from.NextPaths.Where(p => p.IsValid).First();
    }

    /// <summary>
    /// Picks the next part whose end heading is closest in angle to TargetDirection. A single next
    /// part is returned without comparison, and on a tie the earlier part is kept.
    /// </summary>
    private PathPart GetNextByDirectionPart(PathPart from)
    {
        float value = 1000;
        PathPart result = from.NextPaths.First();
        if (from.NextPaths.Count() == 1)
        {
            return result;
        }
        foreach (var part in from.NextPaths)
        {
            var delta = Quaternion.Angle(part.GetDirection(1), TargetDirection);
            if (value > Mathf.Abs(delta))
            {
                value = Mathf.Abs(delta);
                result = part;
            }
        }
        return result;
    }

    /// <summary>
    /// Called by a part after its car list has shifted. If the part is not reserved here, the car
    /// is removed from it instead.
    /// </summary>
    internal void SetIndex(PathPart pathPart, int index)
    {
        if (!interactedPathPartsIndex.ContainsKey(pathPart))
        {
            pathPart.RemoveCar(this);
            return;
        }
        interactedPathPartsIndex[pathPart] = index;
        RecalculateCarIndex();
        
    }

    /// <summary>
    /// The highest index over all reserved parts drives the car, so being behind another car on any
    /// one part makes it brake.
    /// </summary>
    private void RecalculateCarIndex()
    {
        int newIndex = interactedPathPartsIndex.Select(p => p.Value).Max();
        carindexPriv = Mathf.Min(carindexPriv, newIndex);
        self.SetIndex(newIndex);
    }
}
