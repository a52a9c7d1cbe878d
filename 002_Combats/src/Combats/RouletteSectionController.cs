using UnityEngine;

namespace Combats
{
	/// <summary>
	/// One lit section of the roulette.
	/// </summary>
	public class RouletteSectionController : MonoBehaviour
	{
		public GameObject Highlight;

		public void Activate()
		{
			Highlight.SetActive(true);
		}

		public void Deactivate()
		{
			Highlight.SetActive(false);
		}
	}
}
