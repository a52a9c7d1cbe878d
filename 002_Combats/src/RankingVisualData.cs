/*
 * Asset that maps each RankingClass to a sprite, a text color and an outline shadow color, through
 * three switch lookups.
 */
using UnityEngine;

public class RankingVisualData : ScriptableObject {
	[Header ("Sprites")]
	public Sprite UnknownSprite;
	public Sprite BronzeSprite;
	public Sprite SilverSprite;
	public Sprite GoldSprite;
	public Sprite ChampionsSprite;

	[Header ("Colors")]
	public Color BronzeColor;
	public Color SilverColor;
	public Color GoldColor;

	[Header ("Shadow")]
	public Color BronzeShadow;
	public Color SilverShadow;
	public Color GoldShadow;

	public Sprite GetSprite (RankingClass rankingClass) {
		switch (rankingClass) {			
		// The default label shares the Unknown branch, so any class value not listed gets
		// UnknownSprite.
		default:
		case RankingClass.Unknown:
			return UnknownSprite;
		case RankingClass.Bronze:
			return BronzeSprite;
		case RankingClass.Silver:
			return SilverSprite;
		case RankingClass.Gold:
			return GoldSprite;
		case RankingClass.Champions:
			return ChampionsSprite;
		}
	}

	public Color GetColor (RankingClass rankingClass) {
		switch (rankingClass) {
		// Here default falls into the Bronze branch, so Unknown and Champions get the bronze
		// color. GetShadow follows the same rule.
		default:
		case RankingClass.Bronze:
			return BronzeColor;
		case RankingClass.Silver:
			return SilverColor;
		case RankingClass.Gold:
			return GoldColor;
		}
	}

	public Color GetShadow (RankingClass rankingClass) {
		switch (rankingClass) {
		default:
		case RankingClass.Bronze:
			return BronzeShadow;
		case RankingClass.Silver:
			return SilverShadow;
		case RankingClass.Gold:
			return GoldShadow;
		}
	}
}
