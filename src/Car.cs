/*
 * Moves a car along a chain of path parts every frame. Speed rises or falls with the index its
 * PathInteraction gives it, and any distance left over when a part ends is carried into the next
 * part.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    [SerializeField] private float maxSpeed = 5;
    private float acceleration;
    private float speed;
    private PathPart curentPart;
    private PathInteraction path;
    private float progress;

    /// <summary>
    /// Index 0 gives an acceleration of +400. Any index of 1 or more gives a negative value (1
    /// gives -1200, 10 gives -15600), so after the clamp in Update the car brakes quickly to 0.
    /// </summary>
    internal void SetIndex(int i)
    {
        acceleration = 400 - i * 1600;
    }

    public void Init(PathPart carSpawnPoint)
    {
        path = new PathInteraction(carSpawnPoint, this);
        curentPart = carSpawnPoint;
    }

    void Update()
    {
        speed += acceleration * Time.deltaTime;
        speed = Mathf.Clamp(speed, 0, maxSpeed);
        float move = speed * Time.deltaTime;
        // Progress returns how far the move went past the end of the part. If that is positive,
        // the path picks the next part and the leftover distance is spent on it from progress 0.
        var remains = curentPart.Progress(move, ref progress);
        if(remains > 0)
        {
            curentPart = path.GetNextPart(curentPart);
            progress = 0;
            curentPart.Progress(remains, ref progress);
        }
        transform.localPosition = curentPart.GetPosition(progress);
        transform.rotation = curentPart.GetDirection(progress);
    }
}
