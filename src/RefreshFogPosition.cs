/*
 * Eases _midPoint each frame toward the camera's starting x and z at height _y.
 */
using UnityEngine;

public class RefreshFogPosition : MonoBehaviour
{
    [SerializeField] private float _transitionSpeed = 5f;

    [SerializeField] private Transform _midPoint;
    [SerializeField] private Transform _camera;
    [SerializeField] private float _y;

    private Vector3 _targetPosition;

    private void Start()
    {
        _targetPosition = _camera.position;
    }

    void Update()
    {
        _targetPosition = new Vector3(_targetPosition.x, _y, _targetPosition.z);
        // A lerp factor of _transitionSpeed * deltaTime closes that share of the remaining gap
        // each frame, e.g. 5 × 0.02 s = 10%.
        _midPoint.position = Vector3.Lerp(_midPoint.position, _targetPosition, _transitionSpeed * Time.deltaTime);
    }
}
