/*
 * Moves two bars vertically at one unit per second using deltaTime: q and a move the top bar, w
 * and s the bottom bar.
 */
using UnityEngine;

public class gradient_DemoControls : MonoBehaviour
{
    public Transform topBar;
    public Transform bottomBar;

    void Update()
    {
        if (Input.GetKey("q"))
        {
            topBar.Translate(Vector3.up * Time.deltaTime);
        }

        if (Input.GetKey("a"))
        {
            // Lowering the top or raising the bottom happens only while the top bar stays above
            // the bottom bar.
            if (topBar.position.y > bottomBar.position.y)
            {
                topBar.Translate(-Vector3.up * Time.deltaTime);
            }
        }

        if (Input.GetKey("w"))
        {
            if (bottomBar.position.y < topBar.position.y)
            {
                bottomBar.Translate(Vector3.up * Time.deltaTime);
            }
        }

        if (Input.GetKey("s"))
        {
            bottomBar.Translate(-Vector3.up * Time.deltaTime);
        }
    }
}
