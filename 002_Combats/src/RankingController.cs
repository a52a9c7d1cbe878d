using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RankingController : MonoBehaviour {
	
	public List<RankingEntry> Users;
	List<SlotRanking> mRankingSlots;
	Ranking mRanking;
	static readonly string QUERY_STRING = "?lang={0}&plat={1}";
	static readonly string ANDROID_PLATFORM = "adr";
	static readonly string IOS_PLATFORM = "ios";
	static readonly string RANGE = "{0} - {1}";
	int mPositionInRanking;

	[Header ("Prefabs")]
	public RankingVisualData RankingVisuals;
	public SlotRanking RankingSlotPrefab;

	[Header ("References")]
	public RectTransform LeagueProgressionContainer;
	public RectTransform InfoRow;

	[Header ("Strings")]
	[Space(5)]
	public string rewardTitleId = "350.text.extra.reward";
	public string remainTimeId = "350.text.remaining.time";
    
	[Header ("General")]
	public Text title;
	public GameObject grid;

	[Space(5)]
	[Header ("Shields")]
	public Image leagueShield;
	public Text leagueLevel;
	public Sprite shieldBronze;
	public Sprite shieldSilver;
	public Sprite shieldGold;
	
	[Space(5)]
	public Outline levelShadow;

	[Space(5)]
	[Header ("Prizes")]
	public Text titleReward;
	public Text goldPrize;
	public Text gemsPrize;
	public GameObject gemsPanel;

	[Space(5)]
	[Header ("Slider")]
	public Slider slider;
	public Text sliderText;
	public Image leagueShieldSlider;
	public Text leagueLevelSlider;
	public Outline levelShadowSlider;

	[Space(5)]
	[Header ("Promo")]
	public GameObject promoPanel;
	public Text titlePromo;
	public Text timePromo;

	private RankingClass rankingClass;
	private int rankingLevel;
	
	
	public void Setup(Ranking ranking) {
		mRanking = ranking;

		title.text = ranking.RankingName;

		goldPrize.text = ranking.Gold.ToString ();

		setLeague(ranking.RankingClass, ranking.RankingLevel);

		if (Singleton<Configuration>.Instance.Rankings.GetNext (ranking.RankingClass, ranking.RankingLevel) == null
		    && ranking.Shields <= 0 && ranking.Gold <= 0) {
			InfoRow.gameObject.SetActive (false);
		} else if (ranking.Shields == 0) {
			gemsPanel.SetActive (false);
		} else {
			gemsPanel.SetActive (true);
			gemsPrize.text = ranking.Shields.ToString ();
		}


		if (string.IsNullOrEmpty (ranking.PrizeText)) {
			promoPanel.SetActive (false);
		} else {
			promoPanel.SetActive (true);
			titlePromo.text = ranking.PrizeText;
		}

		setTimeLeft (ranking.Timestamp);
		
		setUsers (ranking.Users);
		SetUserPositionInRanking(ranking.UserPositionInRanking);

		DrawRanking ();
	}

	public void setLeague(RankingClass classRank, int level) {
		rankingClass = classRank;
		rankingLevel = level;
	}

	public void setUsers (List<RankingEntry> usr){
		Users = usr;
	}

	public void SetUserPositionInRanking(int positionInRanking)
	{
		mPositionInRanking = positionInRanking;
	}

	public void setTimeLeft(DateTime timeDate){
		string stringInTime = string.Empty;
		TimeSpan timeSpan = new TimeSpan(timeDate.Ticks - DateTime.UtcNow.Ticks).Duration();
		double totalSeconds = Math.Abs (timeSpan.TotalSeconds);
		if (totalSeconds > 86400) {
			stringInTime += timeSpan.Days + " D ";
		}
		if (totalSeconds > 3600) {
			stringInTime += timeSpan.Hours + " H ";
		}
		if (totalSeconds > 60) {
			stringInTime += timeSpan.Minutes + " M ";
		} else {
			stringInTime += "1 M ";
		}
		timePromo.text = Singleton<Configuration>.Instance.Localization.GetText(remainTimeId, stringInTime);
	}

	public void DrawRanking () {
		leagueShield.sprite = RankingVisuals.GetSprite (rankingClass);

		if (this.rankingClass != RankingClass.Champions) {
			leagueLevel.gameObject.SetActive(true);
			leagueLevel.text = StringUtils.ArabicToRoman(rankingLevel);
			leagueLevel.color = RankingVisuals.GetColor (rankingClass);
			levelShadow.effectColor = RankingVisuals.GetShadow (rankingClass);
		} else {
			leagueLevel.gameObject.SetActive(false);
		}
		RankingConfiguration nextRanking = Singleton<Configuration>.Instance.Rankings.GetNext (this.rankingClass, rankingLevel);


		if (nextRanking != null) {
			LeagueProgressionContainer.gameObject.SetActive(true);
			leagueShieldSlider.sprite = RankingVisuals.GetSprite (nextRanking.RankingClass);
			if (nextRanking.RankingClass != RankingClass.Champions) {
				leagueLevelSlider.gameObject.SetActive(true);
				leagueLevelSlider.text = StringUtils.ArabicToRoman(nextRanking.RankingLevel);
				leagueLevelSlider.color = RankingVisuals.GetColor (nextRanking.RankingClass);
				levelShadowSlider.effectColor = RankingVisuals.GetShadow (nextRanking.RankingClass);
			} else {
				leagueLevelSlider.gameObject.SetActive(false);
			}
		} else {
			LeagueProgressionContainer.gameObject.SetActive(false);
		}

		string userName = Singleton<Cache>.Instance.User.Name;
		int index = Users.FindIndex(x => x.UserName == userName);
		
		int position = mPositionInRanking - index;

		mRankingSlots = new List<SlotRanking> ();
		for (int i = 0; i < Users.Count; ++i) {
			RankingEntry user = Users[i];
			var slotRanking = RankingSlotPrefab.Spawn();
			slotRanking.transform.localScale = Vector3.one;
			slotRanking.Setup(user, position);
			slotRanking.transform.SetParent(grid.transform, false);
			mRankingSlots.Add (slotRanking);
			position ++;
		}

		RankingConfiguration rankingConfiguration = Singleton<Configuration>.Instance.Rankings.GetRanking (this.rankingClass, rankingLevel);

		if (rankingConfiguration != null) {
			sliderText.text = string.Format (RANGE, rankingConfiguration.MinCups, rankingConfiguration.MaxCups);
		}
		if (rankingConfiguration == null) {
			return;
		}
		int userCups = Singleton<Cache>.Instance.User.Cups;
		int min = rankingConfiguration.MinCups;
		int max = rankingConfiguration.MaxCups;

		float sliderValue = (float)(userCups - min) / (float)(max - min);
		Debug.LogError ("cups " + userCups + " min " + min + " max " + max + " value " + sliderValue + " low " + (userCups - min) + " high " + (max - min));
		slider.value = sliderValue;
	}

	public void ShowSpecialPrices ()
	{
		string platform = ANDROID_PLATFORM;
#if UNITY_IOS
		platform = IOS_PLATFORM;
#endif
		string language = Singleton<Cache>.Instance.User.Language;
		string url = this.mRanking.PrizeText + string.Format (QUERY_STRING, language, platform);
		NotificationsDialogManager.Instance().ShowInterstitial(url);
	}
	
	public void RecycleSlots ()
	{
		if(mRankingSlots != null)
		{
			for(int i = 0; i < mRankingSlots.Count; ++i)
			{
				mRankingSlots[i].Recycle();
			}
			mRankingSlots.Clear();
		}
	}
}
