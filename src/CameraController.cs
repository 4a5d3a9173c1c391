/*
 * Drives a rig-mounted game camera. Every frame, keyboard input (WASD or arrows to pan, Q/E to
 * rotate, R/F to zoom) and mouse input (scroll zoom, left-drag pan over the ground plane,
 * right-drag orbit) update the targets newPosition, newRotation and newZoom. The rig transform and
 * the child cameraTransform then ease toward those targets. Panning is clamped to a square of
 * half-width cameraSquareBorders, which RewriteBorder widens as BuildingAdjuster reports filled
 * cells. MoveToPosition tweens the rig to a grid cell and blocks input until the tween completes.
 * Player settings scale every speed and choose the anti-aliasing mode.
 */
using DG.Tweening;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using Debug = UnityEngine.Debug;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken controller is the one exposed.
    /// </summary>
    public static CameraController Instance;

    [SerializeField]
    private BuildingAdjuster _adjuster;

    [SerializeField]
    private MainMenuSpace.SettingMenu _setting;

    [Header("Movement setting")]
    [SerializeField]
    private float normalSpeed;
    [SerializeField]
    private float fastSpeed;
    [SerializeField]
    private float movementSpeed;
    [SerializeField]
    private float movementTime;

    [Header("Rotation setting")]
    [SerializeField]
    private float rotationAmount;
    /// <summary>
    /// x and y are the lower and upper pitch limits, in degrees, for right-drag orbiting.
    /// </summary>
    [SerializeField]
    private Vector2 rotationVerctical;
    [SerializeField]
    private float rotationSpeed = 15f;


    [Header("Zoom setting")]
    [SerializeField]
    private Vector3 zoomAmount;
    /// <summary>
    /// Componentwise bounds for newZoom. Scroll changes made in HandleMouseInput are clamped at the
    /// next frame's HandleMovementInput, before the camera eases toward them.
    /// </summary>
    [SerializeField]
    private Vector3 zoomMax;
    [SerializeField]
    private Vector3 zoomMin;

    [SerializeField]
    private Transform cameraTransform;

    /// <summary>
    /// Half-width of the square that the rig's x and z are clamped to. RewriteBorder only ever
    /// raises it.
    /// </summary>
    [SerializeField]
    private float cameraSquareBorders;

    [SerializeField]
    private Grid grid;

    [SerializeField]
    public Transform TargetTransform;

    /// <summary>
    /// Static and shared: MoveToPosition sets it for the duration of its tween, and Start clears
    /// it.
    /// </summary>
    public static bool IsPaused = false;

    /// <summary>
    /// The _default sentinel (every component +infinity) means no left-drag is in progress.
    /// </summary>
    private Vector3 dragStartPosition = _default;

    private Tween currentMovementTween;

    private UniversalAdditionalCameraData cameraData;

    /// <summary>
    /// Targets that the rig position, rig rotation and camera local position ease toward.
    /// </summary>
    private Vector3 newPosition;
    private Quaternion newRotation;
    private Vector3 newZoom;

    private Vector3 dragCurrentPosition;
    private Vector3 rotateStartPosition;
    private Vector3 rotateCurrentPosition;

    private Quaternion rotationStart;

    /// <summary>
    /// Filled once by the static constructor. Values of all held keys are summed by Agrigate, so W
    /// and D together give (1,0,1), a diagonal of length about 1.41.
    /// </summary>
    private static Dictionary<KeyCode, Vector3> KeyCodeToMoveDirection = new Dictionary<KeyCode, Vector3>();
    private static Dictionary<KeyCode, float> KeyCodeToRotateDirection = new Dictionary<KeyCode, float>();
    private static Dictionary<KeyCode, float> KeyCodeToScaleDirection = new Dictionary<KeyCode, float>();
    private static Vector3 _default = Vector3.one * float.PositiveInfinity;

    static CameraController()
    {
        KeyCodeToMoveDirection.Add(KeyCode.W, Vector3.forward);
        KeyCodeToMoveDirection.Add(KeyCode.UpArrow, Vector3.forward);
        KeyCodeToMoveDirection.Add(KeyCode.A, Vector3.left);
        KeyCodeToMoveDirection.Add(KeyCode.LeftArrow, Vector3.left);
        KeyCodeToMoveDirection.Add(KeyCode.S, Vector3.back);
        KeyCodeToMoveDirection.Add(KeyCode.DownArrow, Vector3.back);
        KeyCodeToMoveDirection.Add(KeyCode.D, Vector3.right);
        KeyCodeToMoveDirection.Add(KeyCode.RightArrow, Vector3.right);

        KeyCodeToRotateDirection.Add(KeyCode.Q, 1);
        KeyCodeToRotateDirection.Add(KeyCode.E, -1);

        // R and F held together sum to 0 and cancel.
        KeyCodeToScaleDirection.Add(KeyCode.R, .33f);
        KeyCodeToScaleDirection.Add(KeyCode.F, -.33f);
    }

    private void Awake()
    {
        Instance = this;
        // Captured once here; holding T eases the rig back to this rotation.
        rotationStart = transform.rotation;
    }

    private void OnEnable()
    {
        _adjuster.OnFillEmpthy += RewriteBorder;
    }

    private void OnDisable()
    {
        _adjuster.OnFillEmpthy -= RewriteBorder;
    }

    private void Start()
    {
        newPosition = transform.position;
        newRotation = transform.rotation;
        newZoom = cameraTransform.localPosition;
        IsPaused = false;
        UpdateAntiAliasing();
    }

    public void UpdateAntiAliasing()
    {
        if (cameraData == null)
        {
            cameraData = Camera.main.GetComponent<UniversalAdditionalCameraData>();
        }

        // A setting of 0 selects FXAA and 1 turns anti-aliasing off; any other value leaves the
        // current mode unchanged.
        if (_setting.LastGameSetting.Anti_Alysing == 0)
        {
            cameraData.antialiasing = AntialiasingMode.FastApproximateAntialiasing;
        }
        else if (_setting.LastGameSetting.Anti_Alysing == 1)
        {
            cameraData.antialiasing = AntialiasingMode.None;
        }
    }

    void Update()
    {
        HandleMovementInput();
        HandleMouseInput();
        // Movement runs first and applies the easing, so target changes made by mouse input take
        // visible effect from the next frame.
        ResetCameraRotation();
    }

    public Vector3 GetCameraPosition()
    {
        return cameraTransform.localPosition;
    }

    public void MoveToPosition(Vector2Int newGridPositionToMove)
    {
        IsPaused = true;
        // The cell is converted to world space and y is zeroed so the rig stays on the ground
        // plane. newPosition is set to the same point so that easing does not pull the rig back
        // after the tween.
        Vector3 newPositionToMove = grid.CellToWorld(newGridPositionToMove);
        newPositionToMove.y = 0;
        // IsPaused is cleared only in OnComplete, so both input handlers stay idle for the whole
        // second.
        currentMovementTween = transform.DOMove(newPositionToMove, 1f).OnComplete(() => { currentMovementTween = null; IsPaused = false; });
        newPosition = newPositionToMove;
    }

    void HandleMouseInput()
    {
        // While paused or while a dialog is open, the target tracks the actual position and any
        // drag is cancelled, so the rig does not jump when input resumes.
        if (IsPaused || DialogController.Instance.CurrentDialog != null)
        {
            newPosition = transform.position;
            dragStartPosition = _default;
            return;
        }

        if (currentMovementTween != null)
        {
            newPosition = transform.position;
            dragStartPosition = _default;
            return;
        }
        bool isMouseOffUI = !IsMouseOnUI();
        // Scroll zoom is applied even when the pointer is over UI.
        if (Input.mouseScrollDelta.y != 0)
        {
            newZoom += Input.mouseScrollDelta.y * zoomAmount * _setting.LastGameSetting.Zoom;
        }

        if (isMouseOffUI && Input.GetMouseButtonDown(0))
        {
            // The drag anchor is where the mouse ray meets the y = 0 plane, so panning keeps the
            // grabbed ground point under the cursor.
            Plane plane = new Plane(Vector3.up, Vector3.zero);

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float entry;
            if (plane.Raycast(ray, out entry))
            {
                dragStartPosition = ray.GetPoint(entry);
            }
        }

        if (Input.GetMouseButton(0) && dragStartPosition != _default)
        {
            Plane plane = new Plane(Vector3.up, Vector3.zero);

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float entry;
            if (plane.Raycast(ray, out entry))
            {
                dragCurrentPosition = ray.GetPoint(entry);

                // The anchor is kept fixed while the rig moves by the offset between anchor and
                // current hit. Drag targets are not clamped here; HandleMovementInput clamps x and
                // z on the next frame.
                Vector3 position = transform.position + dragStartPosition - dragCurrentPosition;
                if (Mathf.Abs(position.y) > cameraSquareBorders && Mathf.Abs(position.x) > cameraSquareBorders)
                {
                    return;
                }
                newPosition = transform.position + dragStartPosition - dragCurrentPosition;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            dragStartPosition = _default;
        }

        if (isMouseOffUI && Input.GetMouseButtonDown(1))
        {
            rotateStartPosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(1))
        {
            rotateCurrentPosition = Input.mousePosition;

            // rotateStartPosition is advanced to the current mouse position every frame, so this
            // is the per-frame mouse delta, normalized to unit length.
            Vector3 direction = (rotateStartPosition - rotateCurrentPosition).normalized;

            rotateStartPosition = rotateCurrentPosition;
            // Only the dominant axis is used: horizontal motion becomes yaw and vertical motion
            // becomes pitch, with the pitch sign flipped when the Inverse setting is on.
            direction = Mathf.Abs(direction.x) > Mathf.Abs(direction.y)
                ? new Vector3(direction.x, 0, 0)
                : new Vector3(0, (_setting.LastGameSetting.Inverse ? -1 : 1) * direction.y, 0);

            float currentVerticalAngle = newRotation.eulerAngles.x;
            // eulerAngles.x lies in 0–360, so values above 180 are mapped to negative angles, for
            // example 350 becomes -10. This lets the clamp against rotationVerctical handle upward
            // tilt.
            currentVerticalAngle = currentVerticalAngle > 180 ? currentVerticalAngle - 360 : currentVerticalAngle;

            // Pitch and yaw use different scale factors (0.9/2 versus 1.5). Both are scaled by
            // deltaTime, rotationSpeed and the Rotate setting.
            var clamped = Mathf.Clamp(currentVerticalAngle - direction.y / 5 * Time.deltaTime * rotationSpeed / 2 * _setting.LastGameSetting.Rotate * .9f, rotationVerctical.x, rotationVerctical.y);
            newRotation = Quaternion.Euler(clamped, newRotation.eulerAngles.y - direction.x / 5 * Time.deltaTime * rotationSpeed * _setting.LastGameSetting.Rotate * 1.5f, newRotation.eulerAngles.z);
        }
    }

    private void RewriteBorder(object sender, Vector2Int center)
    {
        // Covers cells from center-10 to center+11. For center (5,-3), the corners are (-5,-13)
        // and (16,8); with a cell size of 2, the candidates are 10, 26, 32 and 16, so the border
        // rises to 32 if it was smaller.
        var firstBorderPosition = center - Vector2Int.one * 10;
        var secondBorderPosition = center + Vector2Int.one * 11;

        if (Mathf.Abs(firstBorderPosition.x) * grid.cellSize.x > cameraSquareBorders)
        {
            cameraSquareBorders = Mathf.Abs(firstBorderPosition.x) * grid.cellSize.x;
        }

        if (Mathf.Abs(firstBorderPosition.y) * grid.cellSize.y > cameraSquareBorders)
        {
            cameraSquareBorders = Mathf.Abs(firstBorderPosition.y) * grid.cellSize.y;
        }

        if (Mathf.Abs(secondBorderPosition.x) * grid.cellSize.x > cameraSquareBorders)
        {
            cameraSquareBorders = Mathf.Abs(secondBorderPosition.x) * grid.cellSize.x;
        }

        if (Mathf.Abs(secondBorderPosition.y) * grid.cellSize.y > cameraSquareBorders)
        {
            cameraSquareBorders = Mathf.Abs(secondBorderPosition.y) * grid.cellSize.y;
        }
    }

    private void ResetCameraRotation()
    {
        // GetKey reports a held key, so the target is reset on every frame T is down.
        if (Input.GetKey(KeyCode.T))
        {
            newRotation = rotationStart;
        }
    }

    void HandleMovementInput()
    {
        // Returning early also skips the easing below, so while paused or tweening only the tween
        // moves the rig.
        if (IsPaused)
        {
            return;
        }

        if (currentMovementTween != null)
        {
            return;
        }

        movementSpeed = Input.GetKey(KeyCode.LeftShift) ? fastSpeed : normalSpeed;

        // Move keys are summed, then scaled by speed and the Move setting. The rig rotation makes
        // W move forward relative to the current view, and any y component is dropped by the clamp
        // below.
        var moveDirection = Agrigate(KeyCodeToMoveDirection, (v1, v2) => v1 + v2, Vector3.zero) * movementSpeed * _setting.LastGameSetting.Move /5;
        newPosition += transform.localRotation * moveDirection * Time.deltaTime * 55;
        newPosition = new Vector3(
            Mathf.Clamp(newPosition.x, -cameraSquareBorders, cameraSquareBorders), 
            0, 
            Mathf.Clamp(newPosition.z, -cameraSquareBorders, cameraSquareBorders));

        float rotationFactor = Agrigate(KeyCodeToRotateDirection, (q1, q2) => q1 + q2, 0f);
        // Pre-multiplying applies the yaw about the world up axis.
        newRotation = Quaternion.Euler(0, rotationAmount * rotationFactor * _setting.LastGameSetting.Rotate * 5 * Time.deltaTime, 0) * newRotation;

        float scaleFactor = Agrigate(KeyCodeToScaleDirection, (s1, s2) => s1 + s2, 0f);
        newZoom += zoomAmount * scaleFactor * _setting.LastGameSetting.Zoom;
        // Componentwise clamp, so each axis stays within its own bounds.
        newZoom = Vector3.Min(zoomMax, Vector3.Max(zoomMin, newZoom));

        // Vector3.Lerp clamps its factor to 1, so when deltaTime × movementTime reaches 1 the
        // transform snaps to the target.
        transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * movementTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * movementTime);
        cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, newZoom, Time.deltaTime * movementTime);
    }

    T Agrigate<T>(Dictionary<KeyCode, T> dictionary, Func<T, T, T> agrigate, T StartValue)
    {
        // Only held keys contribute; with none held the result is StartValue.
        return dictionary.Where(p => Input.GetKey(p.Key)).Select(p => p.Value).Aggregate(StartValue, agrigate);
    }

    private bool IsMouseOnUI()
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }


}
