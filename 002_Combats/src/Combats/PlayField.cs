using System;
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// The pitch. The visitor (the player) lines up on the field slots with its defense towards the left
	/// section; the local side (the opponent) is the visitor's layout mirrored across the pitch's centre.
	/// </summary>
	public class PlayField : MonoBehaviour
	{
		public enum TeamType
		{
			Visitor,
			Local,
			Allied
		}

		// Roulette and the backend read these as the indices 0, 1 and 2
		public enum FieldSection
		{
			Left,
			Middle,
			Right
		}

		#region Public Properties

		[Header("Fighters")]
		public FighterController FighterPrefab;
		public FighterSlotController[] FieldSlots;
		public FormationDefinition[] FormationDefinitions;

		[Header("Sections")]
		public SpriteRenderer[] SectionShades;
		public float SectionShadeAlpha = 0.6f;

		[Header("Dice shadow")]
		public SpriteRenderer DiceShadow;
		public float DiceShadowAlpha = 0.5f;

		#endregion

		#region Private Properties

		private Dictionary<TeamType, List<FighterController>> mFighters = new Dictionary<TeamType, List<FighterController>>();
		private FieldSection mZoomedSection;

		#endregion

		#region Unity Methods

		void Awake()
		{
			foreach (TeamType teamType in Enum.GetValues(typeof(TeamType)))
			{
				mFighters.Add(teamType, new List<FighterController>());
			}
			FighterPrefab.CreatePool();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The line of the given side that plays in the given section.
		/// </summary>
		public static FieldPositions ResolveFieldPosition(TeamType teamType, FieldSection section)
		{
			var result = FieldPositions.Midfield;
			if (section == FieldSection.Left)
			{
				result = teamType == TeamType.Local ? FieldPositions.Forward : FieldPositions.Defense;
			}
			else if (section == FieldSection.Right)
			{
				result = teamType == TeamType.Local ? FieldPositions.Defense : FieldPositions.Forward;
			}
			return result;
		}

		/// <summary>
		/// Spawns the lined up fighters of the team on its side, replacing the ones that side had.
		/// The player's own fighters are set up as allied: own looks, draggable.
		/// </summary>
		public void Populate(string userId, Team team, TeamType teamType)
		{
			var fighters = mFighters[teamType];
			foreach (var fighterController in fighters)
			{
				fighterController.gameObject.Recycle();
			}
			fighters.Clear();

			foreach (var fighter in team.GetFighters())
			{
				FighterController fighterController;
				if (teamType == TeamType.Local)
				{
					fighterController = FighterPrefab.Spawn(LocalPosition(team.Formation, fighter.position));
					fighterController.Setup(userId, fighter, teamType);
				}
				else
				{
					var slot = Array.Find(FieldSlots, x => x.LinedUp && x.Position == fighter.position);
					fighterController = FighterPrefab.Spawn(slot.transform.position);
					fighterController.Setup(userId, fighter, TeamType.Allied);
					var dragComponent = fighterController.gameObject.GetSafeComponent<DraggableFighter>();
					if (dragComponent != null)
					{
						slot.SetFighter(dragComponent);
					}
				}
				fighters.Add(fighterController);
			}
		}

		/// <summary>
		/// A copy of the fighters of that side.
		/// </summary>
		public List<FighterController> GetFighters(TeamType teamType)
		{
			return new List<FighterController>(mFighters[teamType]);
		}

		/// <summary>
		/// The spawned fighters of that user that play the given fighters.
		/// </summary>
		public List<FighterController> GetFighters(string userId, List<Fighter> fighters)
		{
			var result = new List<FighterController>();
			foreach (var side in mFighters.Values)
			{
				result.AddRange(side.FindAll(x => x.UserId == userId && fighters.Contains(x.Fighter)));
			}
			return result;
		}

		public void AddFighters(TeamType teamType, List<FighterController> fighters)
		{
			mFighters[teamType].AddRange(fighters);
		}

		/// <summary>
		/// Shades the sections that do not play.
		/// </summary>
		public void ZoomIn(FieldSection section, float time, EaseType easing)
		{
			mZoomedSection = section;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", SectionShadeAlpha, "time", time,
			                                       "easetype", easing.ToString(), "onupdate", "UpdateSectionShades"));
		}

		public void ShowDiceShadow(float time)
		{
			FadeDiceShadow(DiceShadowAlpha, time);
		}

		public void HideDiceShadow(float time)
		{
			FadeDiceShadow(0f, time);
		}

		#endregion

		#region Private Methods

		Vector3 LocalPosition(Formations formation, int position)
		{
			// The formation definitions hold the visitor's layouts (Formation counts None first)
			var visitorFormation = (Formation)((int)formation + 1);
			var definition = Array.Find(FormationDefinitions, x => x.formation == visitorFormation);
			var visitorPosition = definition.positions[position];
			var centre = transform.position.x;
			return new Vector3(centre * 2f - visitorPosition.x, visitorPosition.y, visitorPosition.z);
		}

		void FadeDiceShadow(float alpha, float time)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", DiceShadow.color.a, "to", alpha, "time", time,
			                                       "onupdate", "UpdateDiceShadow"));
		}

		void UpdateSectionShades(float alpha)
		{
			for (int i = 0; i < SectionShades.Length; i++)
			{
				var color = SectionShades[i].color;
				color.a = i == (int)mZoomedSection ? 0f : alpha;
				SectionShades[i].color = color;
			}
		}

		void UpdateDiceShadow(float alpha)
		{
			var color = DiceShadow.color;
			color.a = alpha;
			DiceShadow.color = color;
		}

		#endregion
	}
}
