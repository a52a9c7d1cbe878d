/*
 * Spins the die's rigidbody about an axis, a little off at random.
 */
using UnityEngine;

namespace DiceMaster
{
    public class Spinner : MonoBehaviour
    {
        public Vector3 axis = Vector3.up;
        public float spinTorque;
        public float randomAxisOffset;
        public bool autoDestroy;

        public void Trigger()
        {
            // Each component of the offset is drawn from -randomAxisOffset to randomAxisOffset;
            // with 0 the spin is exactly about axis.
            Vector3 offset = new Vector3(Random.Range(-randomAxisOffset, randomAxisOffset),
                                         Random.Range(-randomAxisOffset, randomAxisOffset),
                                         Random.Range(-randomAxisOffset, randomAxisOffset));

            // Normalising the sum keeps the torque's size at spinTorque whatever the offset. As an
            // impulse, it is applied all at once.
            GetComponent<Rigidbody>().AddTorque((axis.normalized + offset).normalized * spinTorque, ForceMode.Impulse);

            if (autoDestroy)
            {
                // This removes only this component, so each Spinner spins its die once.
                Destroy(this);
            }
        }
    }
}
