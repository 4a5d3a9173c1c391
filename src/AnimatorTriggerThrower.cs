/*
 * On Start, adds itself to HeartBuildingsController's shared list after removing any entry with
 * the same Index, so the newest component replaces the old one.
 */
using UnityEngine;

public class AnimatorTriggerThrower : MonoBehaviour
{
    public int Index;
    public Animator animator;

    private void Start()
    {
        HeartBuildingsController.animatorTriggerThrowers.RemoveAll(att=>att.Index == Index);
        HeartBuildingsController.animatorTriggerThrowers.Add(this);
    }
}
