/*
 * Every frame, writes the world y of two line transforms into the renderer material's _TopLine and
 * _BottomLine floats.
 */
using UnityEngine;

namespace jaldeNor
{
    public class UpdateBarRanges : MonoBehaviour
    {
        public Transform topLine;
        public Transform bottomLine;

        void Update()
        {
            GetComponent<Renderer>().material.SetFloat("_TopLine", topLine.position.y);
            GetComponent<Renderer>().material.SetFloat("_BottomLine", bottomLine.position.y);
        }
    }

}
