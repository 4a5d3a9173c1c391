/*
 * Runs the player's placement interaction. While idle, a coroutine raycasts under the mouse and
 * shows or hides hover highlights on IRaycastable objects. Selecting a ConstructionPlan replaces
 * that coroutine with a drag coroutine: it moves a preview model over the grid, rotates it, and
 * tints and scales it by BuildingManager.IsValid. On a valid left click it saves, builds and
 * raises OnFillEmpthy. Each coroutine stores its handle in dragCoroutine and stops on the next
 * frame once dragCoroutine changes, so starting one retires the other. Awake must set Instance
 * before SelectBuilding or ResetBuilding run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class BuildingAdjuster : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake; the static entry points call through it.
    /// </summary>
    public static BuildingAdjuster Instance;
    [SerializeField] Grid gridUnity;
    /// <summary>
    /// Handle of the coroutine that currently owns input. Reassigning it is how a running Drag or
    /// RaycastBuildings learns to stop.
    /// </summary>
    Coroutine dragCoroutine;
    /// <summary>
    /// Static so SelectBuilding can tell a repeated selection of the same plan from a new one.
    /// </summary>
    static ConstructionPlan currentPlan;

    public event System.EventHandler<Vector2Int> OnFillEmpthy;

    /// <summary>
    /// Choosing the plan already selected works as a toggle: ResetBuilding starts raycasting, which
    /// replaces dragCoroutine and makes the running Drag destroy its preview. Choosing another plan
    /// starts a new Drag, which retires whichever coroutine ran before.
    /// </summary>
    public static void SelectBuilding(ConstructionPlan plan, System.Action<Vector3> _callback)
    {
        if (plan == currentPlan)
        {
            ResetBuilding();
            currentPlan = null;
            return;
        }
        currentPlan = plan;
        Instance.Select(plan, _callback);
    }

    internal static void ResetBuilding()
    {
        currentPlan = null;
        // Starting RaycastBuildings reassigns dragCoroutine, so an active Drag exits on its next
        // frame without building.
        Instance.StartRaycastBuildings();
    }

    public void Select(ConstructionPlan plan, System.Action<Vector3> _callback)
    {
        dragCoroutine = StartCoroutine(Drag(plan, _callback));
    }

    private void Awake()
    {
        Instance = this;
        StartRaycastBuildings();
    }

    private void StartRaycastBuildings()
    {
        dragCoroutine = StartCoroutine(RaycastBuildings());
    }

    IEnumerator Drag(ConstructionPlan plan, System.Action<Vector3> _callback)
    {
        // StartCoroutine runs the body synchronously up to the first yield, and dragCoroutine is
        // only assigned after it returns. Waiting one frame lets self capture this coroutine's own
        // handle.
        yield return null;
        var self = dragCoroutine;
        var building = InitBuilding(plan);
        var renderers = building.GetComponentsInChildren<MeshRenderer>();
        TrySetUnityAnimatorTrigger(building, "Up");
        // Sentinel meaning the mouse has not yet hit the ground plane; placeholders are not hidden
        // until a real cell is known.
        Vector3Int startPosition = new Vector3Int(int.MaxValue, int.MaxValue);
        Vector3Int lastPosition = startPosition;
        var rotateCount = 0;
        // The footprint for the current rotation; it is rebuilt every time rotateCount grows.
        var planIterator = plan.GetOffsetTypePair(rotateCount);

        while (true)
        {
            // Hides the placeholders under the footprint's capital cells before the frame renders.
            // After the yield, ShowEmptyAll re-enables the square around lastPosition, so moving
            // the preview restores the cells it left.
            if (lastPosition != startPosition)
            {
                ShowEmpty(lastPosition, planIterator, false);
            }
            yield return null;
            ShowEmptyAll(lastPosition);
            if (Input.GetMouseButtonDown(2))
            {
                // Middle click cancels: ResetBuilding changes dragCoroutine, so the check below
                // destroys the preview.
                ResetBuilding();
            }
            if (self != dragCoroutine)
            {
                Destroy(building.gameObject);
                yield break;
            }
            if (Input.GetKeyUp(KeyCode.X) || Input.GetMouseButtonDown(1))
            {
                SoundController.PlaySfx(SoundController.SFX.Rotate);
                // Each X release or right click advances one quarter turn. The footprint and the
                // model's 90 degree Y rotation are updated together so they stay aligned.
                planIterator = plan.GetOffsetTypePair(++rotateCount);
                ShowEmpty(lastPosition, planIterator, false);
                building.localRotation *= left;
            }
            if (TryGetGridPosition(out var position))
            {
                var isValid = BuildingManager.IsValid((Vector2Int)position, planIterator);
                HilghtValidnes(renderers, isValid);
                ScaleValidness(building, isValid);
                lastPosition = position;
                building.position = gridUnity.GetCellCenterWorld(position);
                // Placement needs a valid spot, a left press this frame and a pointer not over UI,
                // so clicks on buttons never build.
                if (isValid && Input.GetMouseButtonDown(0) && !IsMouseOnUI())
                {
                    break;
                }
            }
        }
        // Restores the placeholders around the final cell, then hides those now covered by the
        // building.
        ShowEmptyAll(lastPosition);
        ShowEmpty(lastPosition, planIterator, false);
        _callback(building.position);
        // Stops the scale tween from ScaleValidness before the preview is destroyed.
        building.DOKill();
        SoundController.BuildSfx();
        // Saves rotateCount rather than a quaternion, so a reload can rebuild the same rotated
        // footprint through GetOffsetTypePair.
        BuildingProgresSaver.Add((Vector2Int)lastPosition, plan, rotateCount);
        BuildingManager.Build((Vector2Int)lastPosition, planIterator, building.rotation);
        OnFillEmpthy(this, (Vector2Int)lastPosition);
        currentPlan = null;
        Destroy(building.gameObject);
        // Restarts hover raycasting only if no other coroutine took over while this one was
        // finishing.
        if (self == dragCoroutine)
        {
            StartRaycastBuildings();
        }
    }

    public void ActivateFillEmptyEventHandler(Vector2Int vector)
    {
        OnFillEmpthy(this, vector);
    }

    /// <summary>
    /// Horizontal plane at y = 0; mouse rays are intersected with it to find the hovered grid cell.
    /// </summary>
    Plane groundPlane = new Plane(Vector3.up, Vector3.zero);
    Quaternion left = Quaternion.Euler(0, 90, 0);

    /// <summary>
    /// Only capital-type parts of the footprint affect placeholders; the other parts leave empty
    /// cells visible.
    /// </summary>
    private static void ShowEmpty(Vector3Int lastPosition, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator, bool enable)
    {
        var offsets = planIterator
            .Where(p => p.Type.IsCapital())
            .Select(p => p.Offset);
        BuildingAnimator.ShowEmpty((Vector2Int)lastPosition, offsets, enable);
    }

    private static void ShowEmptyAll(Vector3Int lastPosition)
    {
        // Re-enables placeholders in a fixed square of offsets from (-2,-2) toward (3,3) around
        // the cell.
        var offsets = Vector2IntAdd.IterateTo(new Vector2Int(-2, -2), new Vector2Int(3, 3));
        BuildingAnimator.ShowEmpty((Vector2Int)lastPosition, offsets, true);
    }

    private static void HilghtValidnes(MeshRenderer[] renderers, bool IsValid)
    {
        foreach (var renderer in renderers)
        {
            // Lerp at 1 gives white; at 0.2 it gives (1, 0.2, 0.2), a strong red.
            // Renderer.material returns a per-renderer material instance, so shared materials are
            // not recoloured.
            renderer.material.color = Color.Lerp(Color.red, Color.white, IsValid ? 1f : 0.2f);
        }
    }

    private static void ScaleValidness(Transform building, bool IsValid)
    {
        // An invalid spot grows the preview to 1.05 over 0.2 seconds; a valid one returns it to 1.
        building.DOScale(IsValid ? 1f : 1.05f, 0.2f);
    }

    private Transform InitBuilding(ConstructionPlan plan)
    {
        var holder = new GameObject("buildingHolder").transform;
        var addition = UnityEngine.Vector3.up * 0.01f;
        // Builds one child per footprint part from its type's Model; parts without a model are
        // skipped. Grid offsets (x, y) become world x and z scaled by the cell size, raised 0.01
        // units.
        foreach (var pair in plan.GetOffsetTypePair())
        {
            var prefab = pair.Type.Model;
            if (prefab == null) continue;
            var instance = Instantiate(prefab, holder);
            instance.localPosition = prefab.localPosition + 
                UnityEngine.Vector3.Scale(new Vector3Int(pair.Offset.x, 0, pair.Offset.y), gridUnity.cellSize) + addition;
        }
        // Parked 100 units below the origin until the first valid grid position moves it under the
        // mouse.
        holder.position = UnityEngine.Vector3.down * 100f;
        return holder;
    }

    private bool TryGetGridPosition(out Vector3Int position)
    {
        position = default;
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Plane.Raycast returns false when the ray is parallel to the plane or the hit lies behind
        // the camera. The out position then stays default.
        if (!groundPlane.Raycast(ray, out var distance))
            return false;
        position = gridUnity.WorldToCell(ray.GetPoint(distance));
        return true;
    }

    private bool IsMouseOnUI()
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }

    private void OnDestroy()
    {
        BuildingManager.Reset();
    }

    IEnumerator RaycastBuildings()
    {
        yield return null;
        Coroutine self = dragCoroutine;
        IRaycastable privTarget = null;
        // Input.mousePosition always has z = 0, so this start value never matches and the first
        // frame always raycasts.
        var privMousePosition = Vector3.one * 1000;
        while (true)
        {
            yield return null;
            if (self != dragCoroutine)
                break;
            var mousePosition = Input.mousePosition;
            // Skips work while the mouse is still; hover state then stays as it was.
            if (mousePosition == privMousePosition)
                continue;
            if (IsMouseOnUI())
                continue;
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var target = Physics.Raycast(ray, out var hit, 1000)
                ? hit.transform.GetComponent<IRaycastable>()
                : null;
            // Unity's overloaded == reports a missing or destroyed component as null while the
            // reference is live. Assigning a true null makes the ?. calls and the != comparison
            // below treat it as no target.
            if (target == null)
                target = null;
            // Show and Hide run only when the hovered object changes, never every frame.
            if (target != privTarget)
            {
                privTarget?.Hide();
                target?.Show();
            }
            privTarget = target;
            privMousePosition = mousePosition;
        }
        // Clears the last highlight when another coroutine takes over.
        privTarget?.Hide();
    }

    private void TrySetUnityAnimatorTrigger(Transform instance, string trigger)
    {
        instance.GetComponentsInChildren<Animator>().ToList().ForEach(a => a.SetTrigger(trigger));
    }
}
