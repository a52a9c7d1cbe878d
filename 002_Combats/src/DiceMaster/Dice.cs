/*
 * A physics die. Once its rigidbody comes to rest it raises onShowNumber once with the number of the
 * face that points up. A kinematic die (moved by hand or played back) raises nothing itself.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DiceMaster
{
    [RequireComponent(typeof(Rigidbody))]
    public class Dice : MonoBehaviour
    {
        // A six-sided die whose opposite faces add up to seven
        public FaceData[] faces = new FaceData[]
        {
            new FaceData(1, Vector3.up),
            new FaceData(6, Vector3.down),
            new FaceData(2, Vector3.forward),
            new FaceData(5, Vector3.back),
            new FaceData(3, Vector3.right),
            new FaceData(4, Vector3.left)
        };

        public UnityEvent<int> onShowNumber = new UnityEvent<int>();

        private Rigidbody mRigidbody;
        private bool mShown;

        void Awake()
        {
            mRigidbody = GetComponent<Rigidbody>();
        }

        void OnEnable()
        {
            mShown = false;
        }

        void Update()
        {
            if (!mShown && !mRigidbody.isKinematic && mRigidbody.IsSleeping())
            {
                mShown = true;
                if (onShowNumber != null)
                {
                    onShowNumber.Invoke(GetShownNumber());
                }
            }
            else if (mShown && !mRigidbody.IsSleeping())
            {
                mShown = false;
            }
        }

        /// <summary>
        /// The number of the face that points up.
        /// </summary>
        public int GetShownNumber()
        {
            int number = 0;
            float best = float.MinValue;
            foreach (FaceData face in faces)
            {
                float up = Vector3.Dot(transform.rotation * face.normal, Vector3.up);
                if (up > best)
                {
                    best = up;
                    number = face.number;
                }
            }
            return number;
        }
    }
}
