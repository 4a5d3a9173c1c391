/*
 * Keeps the scene objects for grid cells. Each cell's models live under a holder GameObject,
 * stored in a dictionary keyed by cell position plus the prefab that built it; a null prefab marks
 * an empty-cell placeholder. AddEmptyBuilding queues placeholders, and the DoTasks coroutine
 * builds them one per frame. AddFrame drains the queue early when the placeholder it needs is
 * still waiting. Removing a placeholder that is not built yet bans its cell, so the queued task is
 * skipped. Static methods reach the single scene component through Instance, which Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingAnimator : MonoBehaviour
{
    private static BuildingAnimator Instance;
    [SerializeField] Grid gridUnity;
    /// <summary>
    /// Key pairs a cell with the prefab that built it, so one cell can hold a placeholder (null
    /// prefab) and placed models at once.
    /// </summary>
    private Dictionary<Key, Transform> buildings = new Dictionary<Key, Transform>(new KeyComparer());
    [SerializeField] Transform FramePrefab;
    /// <summary>
    /// Child name given to frames so RemoveFrame can find them with Transform.Find.
    /// </summary>
    private static readonly string frameName = nameof(LightFrame);
    
    [SerializeField] Transform particle;
    /// <summary>
    /// Cells whose placeholder was removed before its queued task ran; DoNextTask skips and forgets
    /// them.
    /// </summary>
    private HashSet<Vector2Int> BannedTaskCells = new HashSet<Vector2Int>(new Vector2IntComparer());

    public static void AddEmptyBuilding(Vector2Int position, Transform emptyBuilding)
    {
        tasks.Enqueue(new Task()
        {
            position = position,
            building = emptyBuilding
        });
    }

    public static void SetTrigger(Vector2Int position, Transform prefab, Quaternion rotation, string trigger)
    {
        // Washed so a destroyed prefab reference forms the same key as a plain null.
        WashUnityNull(ref prefab);
        Instance.TrySetTrigger(position, prefab, rotation, trigger);
    }

    public static void AddBuilding(Vector2Int position, Transform prefab)
    {
        AddBuilding(position, prefab, Quaternion.identity);
    }

    public static void AddBuilding(Vector2Int position, Transform prefab, Quaternion rotation)
    {
        WashUnityNull(ref prefab);
        Instance.Build(position, prefab, prefab, rotation);
    }

    public static void RemoveBuilding(Vector2Int position, Transform prefab)
    {
        WashUnityNull(ref prefab);
        Instance.Remove(position, prefab);
    }

    private static void WashUnityNull<T>(ref T o) where T : UnityEngine.Object
    {
        // A destroyed Unity object compares equal to null through UnityEngine.Object's == yet is
        // still a live reference. Reassigning it stores a true null.
        o = o == null? null : o;
    }

    public static void ShowEmpty(Vector2Int position, IEnumerable<Vector2Int> offsets, bool active)
    {
        foreach (var offset in offsets)
        {
            Instance.ShowEmpty(position + offset, active);
        }
    }

    /// <summary>
    /// Same as ShowEmpty but spreads the work over frames, one offset per frame, when run as a
    /// coroutine.
    /// </summary>
    public static IEnumerator SlowShowEmpty(Vector2Int position, IEnumerable<Vector2Int> offsets, bool active)
    {
        foreach (var offset in offsets)
        {
            Instance.ShowEmpty(position + offset, active);
            yield return null;
        }
    }

    public void ShowEmpty(Vector2Int position, bool active)
    {
        // Key(position) has a null prefab, so only the placeholder at that cell is toggled, never
        // placed models.
        if (buildings.TryGetValue(new Key(position), out var holder))
        {
            holder.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Static queue of pending placeholder builds, shared with the static AddEmptyBuilding.
    /// </summary>
    static readonly Queue<Task> tasks = new Queue<Task>(200);

    public static void AddFrame(Vector2Int position)
    {
        // The placeholder may still be queued. DoTask builds queued tasks in order until this
        // cell's task has run.
        if (!Instance.buildings.ContainsKey(new Key(position)))
        {
            DoTask(position);
        }
        if (!Instance.buildings.TryGetValue(new Key(position), out var holder)) return;
        var instance = Instantiate(Instance.FramePrefab, holder);
        instance.name = frameName;
        // Uses the prefab asset's own position as the frame's local offset inside the holder.
        instance.localPosition = Instance.FramePrefab.position;
    }

    public static void RemoveFrame(Vector2Int position)
    {
        if (Instance.buildings.TryGetValue(new Key(position), out var holder))
        {
            if (holder.Find(frameName) is Transform light)
            {
                Destroy(light.gameObject);
            }
        }
    }

    public Transform Build(Vector2Int position, Transform prefab, Transform link, Quaternion rotation)
    {
        var cellPosition = gridUnity.GetCellCenterWorld(position);
        // Only logs; the build continues with the given rotation.
        if (prefab.name == nameof(AllDirectionRoad) && rotation.eulerAngles != Vector3.zero)
        {
            Debug.Log("Alarm");
        }
        var holder = new GameObject("buildingHolder").transform;
        holder.position = cellPosition;
        holder.parent = transform;
        // Placeholders are built with a null link, so they and names containing "neutral" or
        // BonusDataCube's name get no particle effect.
        if (link != null && !prefab.name.Contains("neutral") && !prefab.name.Contains(nameof(BonusDataCube)))
        {
            Instantiate(particle, holder, false);
        }
        var instance = Instantiate(prefab, Vector3.zero, prefab.rotation, holder);
        instance.localPosition = prefab.localPosition;
        // The rotation goes on the holder, so the model keeps its prefab rotation relative to the
        // holder.
        holder.localRotation *= rotation;
        TrySetUnityAnimatorTrigger(instance, "Up");
        TrySetUnityAnimatorTrigger(instance, "Next");
        // The indexer adds or replaces the entry for this key.
        return buildings[new Key(position, link)] = holder;
    }

    private void TrySetTrigger(Vector2Int position, Transform prefab, Quaternion rotation, string trigger)
    {
        if (!buildings.TryGetValue(new Key(position, prefab), out var holder))
        {
            // A missing holder is built unrotated; the rotation is passed to SetTriggers instead
            // of being applied to the holder.
            holder = Build(position, prefab, prefab, Quaternion.identity);
        }
        var component = holder.GetComponentInChildren<ScriptBuildingAnimation>();
        if (!component) return;
        component.SetTriggers(trigger, rotation);
    }

    private void TrySetUnityAnimatorTrigger(Transform instance, string trigger)
    {
        instance.GetComponentInChildren<Animator>()?.SetTrigger(trigger);
    }

    public void Remove(Vector2Int position, Transform prefab)
    {
        // Removing a placeholder that is still queued (null prefab and no entry) bans the cell, so
        // the later task does not create it.
        if (!buildings.ContainsKey(new Key(position, prefab)))
        {
            if (prefab == null)
            {
                BannedTaskCells.Add(position);
            }
            return;
        }
        Destroy(buildings[new Key(position, prefab)].gameObject);
        buildings.Remove(new Key(position, prefab));
    }

    private void Awake()
    {
        Instance = this;
        // Starts the per-frame queue consumer; Instance must be set first because DoNextTask
        // builds through it.
        StartCoroutine(DoTasks());
    }

    private IEnumerator DoTasks()
    {
        while (true)
        {
            yield return null;
            if (tasks.Count > 0)
            {
                DoNextTask();
            }
        }
    }

    private static void ForceDoAllTasks()
    {
        // Runs exactly as many tasks as were queued when the loop started.
        for (int i = tasks.Count; i > 0; i--)
        {
            DoNextTask();
        }
    }

    /// <summary>
    /// Dequeues and runs tasks until one for this position has run or the queue is empty. With
    /// queued positions A, B, C and position B, it builds A and B and leaves C queued.
    /// </summary>
    private static void DoTask(Vector2Int position)
    {
        while (tasks.Count > 0 && DoNextTask().position != position);
    }

    private static Task DoNextTask()
    {
        var task = tasks.Dequeue();
        // Remove both tests and clears the ban, so a ban skips exactly one queued task for that
        // cell.
        if (Instance.BannedTaskCells.Remove(task.position))
        {
            return task;
        }
        Instance.Build(task.position, task.building, null, Quaternion.identity);
        return task;
    }

    private void OnDestroy()
    {
        // The queue is static and outlives this component, so stale tasks are dropped when it is
        // destroyed.
        tasks.Clear();
    }

    struct Key
    {
        public Vector2Int position;
        public Transform prefab;

        public Key(Vector2Int position, Transform prefab = null)
        {
            this.position = position;
            this.prefab = prefab;
        }
    }

    class KeyComparer : IEqualityComparer<Key>
    {
        public bool Equals(Key a, Key b)
        {
            // The prefab is compared with UnityEngine.Object's != operator, which compares object
            // identity.
            if (a.prefab != b.prefab) return false;
            return vectorComperor.Equals(a.position, b.position);
        }
        public int GetHashCode(Key obj)
        {
            var h1 = vectorComperor.GetHashCode(obj.position);
            // A null prefab hashes as the position alone, which matches Equals: equal keys give
            // equal hashes.
            if (obj.prefab == null) return h1;
            return h1 ^ obj.prefab.GetHashCode();
        }

        Vector2IntComparer vectorComperor = new Vector2IntComparer();
    }

    struct Task
    {
        public Vector2Int position;
        public Transform building;
    }
}
