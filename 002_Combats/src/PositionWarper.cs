/*
 * Moves this object to a random point on the segment from point to otherPoint, but only along axes
 * whose x, y or z flag is set. The other axes keep the target's current values. IsLocal selects
 * local or world coordinates for both reading and writing.
 */
using UnityEngine;

public class PositionWarper : MonoBehaviour {
	public Transform target;
	public bool x, y, z;
	public Vector3 point;
	public Vector3 otherPoint;

	//a position that we're dealing with relative postion (ie: localPosition) or not (ie: position)
	public bool IsLocal;

	/// <summary>
	/// Runs when the component is added or reset in the editor, so both points start at the current
	/// position.
	/// </summary>
	void Reset () {
		this.target = this.transform;
		this.point = ResolvePosition(this.transform);
		this.otherPoint = this.point;
	}

	public void Warp () {
		Vector3 delta = otherPoint - point;
		// The float overload of Random.Range includes both ends, so t=0.25 with point (0,0,0) and
		// otherPoint (4,0,0) gives (1,0,0).
		Vector3 randomPosition = point + delta * Random.Range(0f, 1f);

		Vector3 warpPosition = GenerateWarpPosition(ResolvePosition(target), randomPosition);

		Apply(this.transform, warpPosition);
	}

	[ContextMenu("Set current position as Point")] 
	public void SetCurrentPositionAsPoint () {
		this.point = ResolvePosition(this.transform);
	}

	[ContextMenu("Set current position as OtherPoint")] 
	public void SetCurrentPositionAsOtherPoint () {
		this.otherPoint = ResolvePosition(this.transform);
	}

	private Vector3 GenerateWarpPosition (Vector3 original, Vector3 target) {
		Vector3 result = new Vector3(original.x, original.y, original.z);
		if (x) result.x = target.x;
		if (y) result.y = target.y;
		if (z) result.z = target.z;
		return result;
	}

	private Vector3 ResolvePosition (Transform go) {
		Vector3 result = IsLocal ? go.localPosition : go.position;
		return result;
	}

	private void Apply (Transform go, Vector3 destiny) {
		if (IsLocal)
			go.localPosition = destiny;
		else
			go.position = destiny;
	}
}
