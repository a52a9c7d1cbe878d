/*
 * Holds a side's skill effects and mirrors them on the Slots images. Every change redraws all the
 * slots. Enumerating the bar yields the effects in the order they were added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// The skill effects that hold on a whole side rather than on one fighter, shown as icons.
	/// </summary>
	public class SkillBarController : MonoBehaviour, IEnumerable<SkillEffect>
	{
		public Image[] Slots;

		private List<SkillEffect> mEffects = new List<SkillEffect>();

		public void AddEffect(SkillEffect effect)
		{
			// Duplicates are kept, so the same effect added twice takes two slots and needs two
			// removals.
			mEffects.Add(effect);
			Refresh();
		}

		public void AddEffects(List<SkillEffect> effects)
		{
			mEffects.AddRange(effects);
			Refresh();
		}

		public void RemoveEffect(SkillEffect effect)
		{
			mEffects.Remove(effect);
			Refresh();
		}

		public void Clear()
		{
			mEffects.Clear();
			Refresh();
		}

		public bool Contains(SkillEffect effect)
		{
			return mEffects.Contains(effect);
		}

		public bool ContainsAny(SkillEffect[] effects)
		{
			return System.Array.Exists(effects, x => mEffects.Contains(x));
		}

		public IEnumerator<SkillEffect> GetEnumerator()
		{
			return mEffects.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void Refresh()
		{
			for (int i = 0; i < Slots.Length; i++)
			{
				// Slot i shows the i-th effect's icon. With 2 effects and 4 slots, slots 2 and 3
				// are hidden. Effects beyond the slot count are held but not shown.
				var shown = i < mEffects.Count;
				Slots[i].gameObject.SetActive(shown);
				if (shown)
				{
					Slots[i].overrideSprite = mEffects[i].TokenIcon;
				}
			}
		}
	}
}
