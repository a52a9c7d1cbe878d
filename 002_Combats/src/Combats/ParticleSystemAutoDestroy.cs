/*
 * Each frame, once the particle system fetched at Start is no longer alive, passes it to Recycle.
 */
using UnityEngine;

namespace Combats {
	public class ParticleSystemAutoDestroy : MonoBehaviour {
		private ParticleSystem system;

		void Start () {
			system = this.gameObject.GetSafeComponent<ParticleSystem>();
		}

        // Update is called once per frame
        void Update () {
            if (system && !system.IsAlive())
                system.Recycle();
		}
	}
}
