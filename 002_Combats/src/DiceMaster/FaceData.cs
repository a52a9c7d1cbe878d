/*
 * One face of a die: the number it shows and the direction it faces in the die's own space.
 */
using UnityEngine;

namespace DiceMaster
{
    [System.Serializable]
    public class FaceData
    {
        public int number;
        public Vector3 normal;

        public FaceData(int number, Vector3 normal)
        {
            this.number = number;
            this.normal = normal;
        }
    }
}
