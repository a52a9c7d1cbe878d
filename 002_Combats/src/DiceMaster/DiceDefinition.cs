/*
 * Asset holding appearance settings for a die: its face data, a face count that defaults to six,
 * pip size, stretch, radius and vertex count, and several display flags.
 */
using UnityEngine;

namespace DiceMaster
{
    public class DiceDefinition : ScriptableObject
    {
        public FaceData[] faces;
        public bool sixAndNineBars;
        public bool zeroInsteadOfTen;
        public bool pipsAtVertices;
        public int numberOfFaces = 6;
        public float defaultPipsSize = 1f;
        public float defaultPipsStretch = 1f;
        public int verticesNumber = 3;
        public int pipsRadius = 170;
    }
}
