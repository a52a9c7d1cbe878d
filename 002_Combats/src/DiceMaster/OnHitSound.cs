/*
 * Plays an impact sound whenever the die collides fast enough, and raises the pitch as the hit
 * gets harder.
 */
using UnityEngine;

namespace DiceMaster
{
    public class OnHitSound : MonoBehaviour
    {
        public AudioSource audioSource;
        static float hitThreshold = 0.01f;

        void OnCollisionEnter(Collision other)
        {
            // This is squared speed, so the 0.01 threshold equals 0.1 m/s.
            float speed = GetComponent<Rigidbody>().velocity.sqrMagnitude;

            if (speed > hitThreshold)
            {
                // At 10 m/s the squared speed is 100, giving a pitch of 0.8 + 0.1 = 0.9.
                audioSource.pitch = 0.8f + speed / 1000;

                audioSource.Play();
            }
        }
    }
}
