/*
 * Shows one battle that failed: the player's name, league shield and cups beside the opponent's,
 * the score and the cups lost. It calls back when the player accepts. Init must run first, and the
 * manager passes a callback that destroys this dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ErrorBattleDialogController : MonoBehaviour {
    [Header("Prefabs")]
    public RankingVisualData RankingVisuals;

    [Header("User")]
    public Text UserName;
    public Image UserRankImage;
    public Text UserRankLevel;
    public Shadow UserRankShadow;
    public Text UserCups;

    [Header("Opponent")]
    public Text OpponentName;
    public Image OpponentRankImage;
    public Text OpponentRankLevel;
    public Shadow OpponentRankShadow;
    public AvatarController OpponentAvatar;
    public Text OpponentCups;

    [Header("Score")]
    public Text UserGoals;
    public Text OpponentGoals;
    
    [Header("Cups")]
    public Text LostCups;

    /// <summary>
    /// Set by Init. While it is null, accepting does nothing.
    /// </summary>
    private Action mCallbackOnAccept;

    public void Init(BattleReport report, Action callbackOnAccept)
    {
        mCallbackOnAccept = callbackOnAccept;
        User user = Singleton<Cache>.Instance.User;
        UserName.text = user.Name;
        // Shield sprite, numeral color and shadow all come from RankingVisuals keyed by ranking
        // class, and the level is shown as a Roman numeral.
        UserRankImage.sprite = RankingVisuals.GetSprite(user.RankingClass);
        UserRankLevel.text = StringUtils.ArabicToRoman(user.RankingLevel);
        UserRankLevel.color = RankingVisuals.GetColor(user.RankingClass);
        UserRankShadow.effectColor = RankingVisuals.GetShadow(user.RankingClass);
        UserCups.text = user.Cups.ToString();

        RankingClass opponentClass;
        int opponentLevel;
        // The opponent's league arrives as one string and is split into class and level here.
        Ranking.ParseClass(report.OpponentLeague, out opponentClass, out opponentLevel);
        OpponentName.text = report.OpponentName;
        OpponentRankImage.sprite = RankingVisuals.GetSprite(opponentClass);
        OpponentRankLevel.text = StringUtils.ArabicToRoman(opponentLevel);
        OpponentRankLevel.color = RankingVisuals.GetColor(opponentClass);
        OpponentRankShadow.effectColor = RankingVisuals.GetShadow(opponentClass);
        OpponentCups.text = report.OpponentCups.ToString();
        OpponentAvatar.LoadOpponentAvatar(report.OpponentId);

        // The player's goals come from the report's visitor score and the opponent's from its
        // local score, so the player is drawn as the visiting side.
        UserGoals.text = report.VisitorScore.ToString();
        OpponentGoals.text = report.LocalScore.ToString();

        LostCups.text = report.CupsLost.ToString();
    }

    /// <summary>
    /// Bound to the accept button.
    /// </summary>
    public void AcceptClicked()
    {
        if(mCallbackOnAccept != null)
        {
            mCallbackOnAccept();
        }
    }
}
