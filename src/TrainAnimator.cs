/*
 * Moves the object back and forth between start and end at a constant speed, pausing for idleTime
 * at each end, indefinitely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainAnimator : MonoBehaviour
{
    [SerializeField] Vector3 start;
    [SerializeField] Vector3 end;
    [SerializeField] float speed = .2f;
    [SerializeField] float idleTime = 10;

    IEnumerator Start()
    {
        // For example, a distance of 2 at speed 0.2 takes 10 s each way.
        float moveTime = (start - end).magnitude / speed;
        var idleWait = new WaitForSeconds(idleTime);
        while (true)
        {
            transform.localPosition = start;
            yield return idleWait;

            float t = 0;
            while (t < 1)
            {
                transform.localPosition = Vector3.Lerp(start, end, t);
                yield return null;
                // t advances after each yield, so the first frame shows the start point exactly;
                // because t can pass 1, the position is then snapped to end.
                t += Time.deltaTime / moveTime;
            }
            transform.localPosition = end;
            yield return idleWait;

            t = 0;
            while (t < 1)
            {
                transform.localPosition = Vector3.Lerp(end, start, t);
                yield return null;
                t += Time.deltaTime / moveTime;
            }
        }
    }
}
