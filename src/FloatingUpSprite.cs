/*
 * Loops a sprite that fades in, holds, fades out and rises from 0 to totalHeght over each cycle,
 * after an initial delay of waiteTime. The cycle restarts whenever the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingUpSprite : MonoBehaviour
{
    [SerializeField] float totalHeght = 9;
    [SerializeField] float apearTime = 1.5f;
    [SerializeField] float normalTime = 2f;
    [SerializeField] float disapearTime = 2.5f;
    [SerializeField] float waiteTime;

    private void OnEnable()
    {
        StartCoroutine(LifeCycle());
    }

    IEnumerator LifeCycle()
    {
        var transform = gameObject.transform;
        var renderer = GetComponent<SpriteRenderer>();
        var color = renderer.color;
        color.a = 0;
        renderer.color = color;

        float fullTime = apearTime + normalTime + disapearTime;
        float notDisapearTime = apearTime + normalTime;
        float startTime = Time.time + waiteTime;

        while (startTime > Time.time)
        {
            yield return null;
        }

        while (true)
        {
            float lifeTime = Time.time - startTime;
            // Wraps the elapsed time into the current cycle. With the defaults a cycle lasts 6 s,
            // so 7.5 s becomes 1.5 s.
            while (lifeTime > fullTime)
            {
                lifeTime -= fullTime;
            }

            float alpha = 0;
            if (lifeTime < notDisapearTime)
            {
                // During the hold phase this ratio exceeds 1; for example, 3 s gives 2.
                alpha = lifeTime / apearTime;
            }
            else
            {
                alpha = 1 - ((lifeTime - notDisapearTime) / disapearTime);
            }

            color.a = alpha;
            renderer.color = color;
            transform.localPosition = new Vector3(0, Mathf.Lerp(0, totalHeght, lifeTime / fullTime));
            yield return null;
        }
    }
}
