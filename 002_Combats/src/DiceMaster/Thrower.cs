/*
 * Pushes the die's rigidbody along a direction, a little off at random.
 */
using UnityEngine;

namespace DiceMaster
{
    public class Thrower : MonoBehaviour
    {
        public bool autoDestroy;
        public Vector3 direction = Vector3.forward;
        public float randomDirectionOffset;
        public float throwStrength;

        public void Trigger()
        {
            // Each component is drawn from -randomDirectionOffset to randomDirectionOffset; with 0
            // the push is exactly along direction.
            Vector3 offset = new Vector3(Random.Range(-randomDirectionOffset, randomDirectionOffset),
                                         Random.Range(-randomDirectionOffset, randomDirectionOffset),
                                         Random.Range(-randomDirectionOffset, randomDirectionOffset));

            // Normalising the sum keeps the push's size at throwStrength whatever the offset. As
            // an impulse, it is applied at once, as a throw.
            GetComponent<Rigidbody>().AddForce((direction.normalized + offset).normalized * throwStrength, ForceMode.Impulse);

            if (autoDestroy)
            {
                // This removes only the Thrower, so it throws once.
                Destroy(this);
            }
        }
    }
}
