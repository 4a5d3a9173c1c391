/*
 * Drops a building's children into place with a damped spring. Each child keeps its authored local
 * position, and Move offsets all of them vertically from start toward end until the motion
 * settles. Disabling the object snaps the children to end and removes the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingPlaceAnimator : MonoBehaviour
{
    [SerializeField] float end;
    [SerializeField] float start = 4f;
    [SerializeField] float speed = 200;
    [SerializeField] float gravity = 100;
    [SerializeField] float friction = 15;

    List<KeyValuePair<Transform, Vector3>> allChild;

    void Awake()
    {
        allChild = new List<KeyValuePair<Transform, Vector3>>(transform.childCount);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            allChild.Add(new KeyValuePair<Transform, Vector3>(child, child.localPosition));
        }

        // A coroutine cannot start on an inactive object, so in that case the children are snapped
        // to end at once.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Move(SetPosition));
        }
        else
        {
            OnDisable();
        }
    }

    void Play()
    {
        StartCoroutine(Move(SetPosition));
    }

    void SetPosition(float heght)
    {
        foreach (var child in allChild)
        {
            child.Key.localPosition = child.Value + new Vector3(0, heght);
        }
    }

    void OnDisable()
    {
        SetPosition(end);
        Destroy(this);
    }

    IEnumerator Move(System.Action<float> applyPosition)
    {
        float position = start;
        float velocity = speed;
        float acceleration = 0;
        const float epsilon = .01f;
        // The loop ends only when both the offset and the speed are within 0.01 of rest, so a
        // child still passing through end keeps moving.
        while ((Mathf.Abs(position - end) > epsilon) || (Mathf.Abs(velocity) > epsilon))
        {
            applyPosition(position);
            yield return null;
            // The spring pulls toward end with stiffness gravity and is damped by friction. With
            // the defaults, at 4 above end and a speed of 200, acceleration is -4*100 - 200*15 =
            // -3400.
            acceleration = -(position - end) * gravity - velocity * friction;
            velocity += acceleration * Time.deltaTime;
            position += velocity * Time.deltaTime;
        }
    }
}
