/*
 * Returns this object to its pool via Recycle when Destroy is called.
 */
using UnityEngine;

namespace Combats
{
	public class NumberParticleDestroy : MonoBehaviour 
	{
		public void Destroy()
		{
			gameObject.Recycle();
		}
	}
}
