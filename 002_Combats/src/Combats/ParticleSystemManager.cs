/*
 * Keeps a serialized list of named particle system entries. Start creates a pool for each assigned
 * prefab. GetSystem finds the entry whose name equals an enum value's name, spawns it at a
 * position and parents it under the manager. RefreshElementNames rebuilds the list with one entry
 * per enum name, in enum order. The name string is the only link between enum and entry, so
 * renaming an enum value leaves its entry unmatched.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Combats {
	public class ParticleSystemManager : Singleton<ParticleSystemManager> {
		[System.Serializable]
		public enum CombatParticles {
			None,
			Fireworks,
			FighterHit,
			ApplySword,
			ApplyShield,
			UnfoldSpeed,
			UnfoldAttack,
			UnfoldDefense,
			HeroDiePuffAttack,
			HeroDiePuffDefense,
			FireBall,
			Explosion,
			Trail,
			AttackDieExplosion,
			DefenseDieExplosion,
			AttackDiePuff,
			DefenseDiePuff,
			HighlightSkillEffect,
			ApplySkillToHud
		}

		public List<ParticleSystemElement> particleSystems;

		void Start () {
			foreach (ParticleSystemElement element in particleSystems) {
				if (element.obj != null)
					element.obj.CreatePool();
			}
		}

		public ParticleSystem GetSystem (CombatParticles type, Vector3 position) {
			ParticleSystem created = null;

			ParticleSystemElement element = particleSystems.Find( x => { return x.name == type.ToString(); });
			// An entry with no prefab assigned yields null instead of a spawned system.
			if (element.obj != null) {
				created = element.obj.Spawn(position);
				created.transform.SetParent(this.transform);
			}

			return created;
		}

		public ParticleSystem GetSystem (CombatParticles type) {
			return GetSystem(type, this.transform.position);
		}

		[ContextMenu ("Refresh ParticleSystems' Names")]
		public void RefreshElementNames () {
			string[] elementsNames = System.Enum.GetNames(typeof(CombatParticles));
			List<ParticleSystemElement> oldElements = new List<ParticleSystemElement>();
			List<ParticleSystemElement> newElements = new List<ParticleSystemElement>();

			oldElements.AddRange(particleSystems);

			for (int i = 0; i < elementsNames.Length; i++) {
				// Entries whose names are not enum values are dropped, and duplicate names
				// collapse to the first match.
				ParticleSystemElement found = particleSystems.Find( x => { return x.name == elementsNames[i]; });
				if (found != null) {
					newElements.Add(found);
				}
				else {
					newElements.Add(new ParticleSystemElement(elementsNames[i], null));
				}
			}

			particleSystems = newElements;
		}
	}
}
