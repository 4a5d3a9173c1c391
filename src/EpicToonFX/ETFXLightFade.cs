/*
 * Dims the Light on this object linearly from its starting intensity to zero over life seconds
 * and, if killAfterLife is set, removes the Light once it reaches zero. For example, with
 * intensity 2, life 0.2 and 0.02-second frames, it drops by 0.2 per frame and reaches zero after
 * about 10 frames.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXLightFade : MonoBehaviour
    {
        [Header("Seconds to dim the light")]
        public float life = 0.2f;
        public bool killAfterLife = true;

        private Light li;
        private float initIntensity;

        private void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        private void Update()
        {
            // Also stops the fade once the Light has been destroyed.
            if (!gameObject.GetComponent<Light>())
                return;
            li.intensity -= initIntensity * (Time.deltaTime / life);
            if (killAfterLife && li.intensity <= 0)
                Destroy(gameObject.GetComponent<Light>());
        }
    }
}
