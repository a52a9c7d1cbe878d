using UnityEngine;

namespace Combats
{
	/// <summary>
	/// Highlight of a used power up. The combat screen holds one; nothing drives it yet.
	/// </summary>
	public class PowerUpHighlightController : MonoBehaviour
	{
	}
}
