/*
 * At Start, sets the object's x to the camera's left or right view edge plus offset, leaving y and
 * z unchanged.
 */
using UnityEngine;

namespace Combats {
	public class SnapToScreen : MonoBehaviour {
		public enum Side {
			Left,
			Right
		}

		public Camera snapCamera;
		public Side sideToSnap;
		public float offset;

		void Start () {
			Snap();
		}

		void Snap () {
			Vector3 position = this.transform.position;
			switch (sideToSnap) {
				case Side.Left:
					// Viewport (0,0) is the bottom-left and (1,1) the top-right, so only x of each
					// result is used.
					position.x = snapCamera.ViewportToWorldPoint(Vector3.zero).x + offset;
					break;
				case Side.Right:
					position.x = snapCamera.ViewportToWorldPoint(Vector3.one).x + offset;
					break;
			}

			this.transform.position = position;
		}
	}
}
