/*
 * Toggles a target GameObject's active state, hiding it on Start and when a target is first
 * assigned.
 */
using UnityEngine;

public class RaycastEnabler : MonoBehaviour, IRaycastable
{
    [SerializeField]
    private GameObject target;

    public void TrySet(GameObject _target)
    {
        // Unity's bool test treats a destroyed object as false, so a target can be replaced only
        // if unset or destroyed.
        if (target)
        {
            return;
        }
        target = _target;
        Hide();
    }

    void Start()
    {
        Hide();
    }

    public void Hide()
    {
        target.SetActive(false);
    }

    public void Show()
    {
        target.SetActive(true);
    }
}
