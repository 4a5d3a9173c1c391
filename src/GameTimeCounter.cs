/*
 * Resets the run time at Start, then adds each frame's delta time to both the run time and the
 * total time.
 */
using UnityEngine;

public class GameTimeCounter : MonoBehaviour
{
    [SerializeField] private GameValue timeOfRun;
    [SerializeField] private GameValue allTime;
    private void Start() => timeOfRun.Set(0);
    void Update() {
        timeOfRun.Add(Time.deltaTime);
        allTime.Add(Time.deltaTime);
    }
}
