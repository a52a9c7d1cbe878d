// Stand-in for the Unity engine: the base of effects on a UI graphic's mesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
	}
}
