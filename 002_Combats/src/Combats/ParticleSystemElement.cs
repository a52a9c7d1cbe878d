/*
 * Serializable pair of a name and a particle system, used as ParticleSystemManager's list entries.
 */
using UnityEngine;

namespace Combats {
	[System.Serializable]
	public class ParticleSystemElement {
		public string name;
		public ParticleSystem obj;

		public ParticleSystemElement (string name, ParticleSystem obj) {
			this.name = name;
			this.obj = obj;
		}
	}
}
