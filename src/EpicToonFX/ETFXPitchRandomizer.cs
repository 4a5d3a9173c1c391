/*
 * Scales the AudioSource pitch once by a random factor; randomPercent 10 gives between 0.9 and
 * 1.1.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXPitchRandomizer : MonoBehaviour
    {
        public float randomPercent = 10f;

        private void Start()
        {
            transform.GetComponent<AudioSource>().pitch *= 1 + Random.Range(-randomPercent/100, randomPercent/100);
        }
    }
}
