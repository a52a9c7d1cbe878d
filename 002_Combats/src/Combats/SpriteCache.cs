/*
 * Caches sprites by name in two parallel serialized lists, where keys[i] names values[i]. Every
 * add and remove changes both lists together so the indices stay aligned. Adding a sprite whose
 * name is already present changes nothing and returns false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Combats {
	public class SpriteCache : Singleton<SpriteCache> {
		[SerializeField]
		private List<string> keys;
		[SerializeField]
		private List<Sprite> values;

		public bool AddSprite (Sprite newSprite) {
			bool added = false;

			if (!keys.Contains(newSprite.name)) {
				keys.Add(newSprite.name);
				values.Add(newSprite);

				added = true;
			}

			return added;
		}

		public Sprite GetSprite (string spriteName) {
			Sprite retrieved = null;

			if (keys.Contains(spriteName)) {
				retrieved = values[keys.FindIndex(x => x.Equals(spriteName))];
			}

			return retrieved;
		}

		public Sprite Remove (string spriteName) {
			Sprite removed = null;

			if (keys.Contains(spriteName)) {
				int position = keys.FindIndex(x => x.Equals(spriteName));

				removed = values[position];

				Remove(position);
			}

			return removed;
		}

		/// <summary>
		/// An out-of-range index throws before either list is changed.
		/// </summary>
		public Sprite Remove (int index) {
			Sprite removed = values[index];

			keys.RemoveAt(index);
			values.RemoveAt(index);

			return removed;
		}
	}
}
