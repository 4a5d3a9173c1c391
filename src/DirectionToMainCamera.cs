/*
 * Keeps this object facing the camera target and, within 100 units, scales it by distance/100 so
 * it never appears larger than it does at 100; Start also raises the parent by 12.
 */
using UnityEngine;

public class DirectionToMainCamera : MonoBehaviour
{
    float maxSize = 0.01f;
    Transform target;
    Vector3 baseScale;

    void Start()
    {
        target = CameraController.Instance.TargetTransform;
        baseScale = transform.localScale;

        transform.parent.position += Vector3.up * 12;
    }

    void Update()
    {
        transform.LookAt(target);

        float size = 1 / (target.position - transform.position).magnitude;
        transform.localScale = baseScale * (size < maxSize ? 1f : maxSize / size);
    }
}
