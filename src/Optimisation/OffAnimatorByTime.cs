/*
 * Waits workTime seconds after the object starts, then disables the Animator on the same object if
 * there is one; nothing here enables it again.
 */
using UnityEngine;

namespace Optimisation
{
    public class OffAnimatorByTime : MonoBehaviour
    {
        [SerializeField] private float workTime;
        
        System.Collections.IEnumerator Start()
        {
            yield return new WaitForSeconds(workTime);
            Animator animator = GetComponent<Animator>();

            if (animator)
            {
                animator.enabled = false;
            }
        }
    }
}
