// Stand-in for the Unity engine: a contact report. The stand-in makes no collisions, so none is sent.
namespace UnityEngine
{
	public class Collision
	{
	}
}
