/*
 * Shows one team fighter on the training screen. It draws a portrait or hero body by rank, darkens
 * it when out of health, shows particles while training, and holds a health panel and attribute
 * bars. Init binds a fighter, refreshes every visual once and subscribes to its rank, training and
 * health events; binding another fighter first unsubscribes the previous one. Through the cache's
 * replace event, the slot rebinds itself when its fighter is swapped for another.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingFighterController : MonoBehaviour
{
    [Header("Prefabs")]
    public ParticleSystem TrainingParticlesPrefab;

    [Header("Visual References")]
    public FighterVisualData VisualData;

    [Header("References")]
    public Image Avatar;
    public RectTransform HeroContainer;
    public Image HeroHead;
    public Image HeroTorso;
    public Image RankMedal;

    public TrainingHealthController HealthController;
    public TrainingAttributeBar[] AttributeBars;

    public Fighter Fighter;

    public RectTransform TrainingParticlesPosition;

    /// <summary>
    /// Particle instance that lives only while the fighter trains; it is null otherwise, which also
    /// keeps a second start from spawning a duplicate.
    /// </summary>
    private ParticleSystem mTrainingParticles;

    void OnDestroy()
    {
        if (Fighter != null)
        {
            Unsubscribe(Fighter);
        }
        Singleton<Cache>.Instance.OnReplaceFighter.RemoveListener(OnReplaceFighter);
    }

    void Start()
    {
        Singleton<Cache>.Instance.OnReplaceFighter.AddListener(OnReplaceFighter);
    }

    /// <summary>
    /// The old fighter is unsubscribed before the field is overwritten so its events stop driving
    /// this slot. Subscribing comes last, so the first refresh comes from the direct calls below,
    /// not from events.
    /// </summary>
    public void Init(Fighter fighter)
    {
        if (Fighter != null)
        {
            Unsubscribe(Fighter);
        }

        Fighter = fighter;

        OnFighterChange(fighter);

        HealthController.Init(fighter);

        for (int i = 0; i < AttributeBars.Length; i++)
        {
            AttributeBars[i].Init(fighter);
        }

        if (fighter.IsTraining)
        {
            OnFighterStartsTraining(fighter);
        }
        else
        {
            OnFighterStopsTraining(fighter);
        }

        OnFighterHealthChange(fighter);

        Subscribe(Fighter);
    }

    private void OnFighterChange(Fighter fighter)
    {
        // The index from RankToIndex selects the entry in each sprite array used below: torso,
        // hero medal, avatar and medal.
        int rank = FighterVisualData.RankToIndex(fighter.Rank);

        if (fighter.IsHero == true)
        {
            Avatar.gameObject.SetActive(false);
            HeroContainer.gameObject.SetActive(true);

            HeroTorso.overrideSprite = VisualData.HeroTorso[rank];

            string headSpriteName = Singleton<Configuration>.Instance.HeroesBundle.GetHeadName(fighter.ID);

            RankMedal.overrideSprite = VisualData.HeroMedal[rank];

            // Hero heads are looked up by name from the hero bundle; when no sprite is found, the
            // head is hidden rather than left showing an earlier sprite.
            Sprite headSprite = Singleton<HeroesAssetBundleLoader>.Instance.GetSprite(headSpriteName);
            if (headSprite != null)
            {
                HeroHead.gameObject.SetActive(true);
                HeroHead.overrideSprite = headSprite;
            }
            else
            {
                HeroHead.gameObject.SetActive(false);
            }
        }
        else
        {
            HeroContainer.gameObject.SetActive(false);
            Avatar.gameObject.SetActive(true);

            Avatar.overrideSprite = VisualData.Avatar[rank];
            RankMedal.overrideSprite = VisualData.Medal[rank];
        }
    }

    private void OnFighterStartsTraining(Fighter fighter)
    {
        if (mTrainingParticles == null)
        {
            mTrainingParticles = TrainingParticlesPrefab.Spawn(TrainingParticlesPosition);
            mTrainingParticles.transform.localScale = Vector3.one;
        }
    }

    private void OnFighterStopsTraining(Fighter fighter)
    {
        if (mTrainingParticles != null)
        {
            mTrainingParticles.Recycle();
            mTrainingParticles = null;
        }
    }

    private void OnReplaceFighter(Fighter presentFighter, Fighter replaceFighter)
    {
        // Only acts when the replaced fighter is the one this slot shows, so other slots ignore
        // the event.
        if (Fighter != null && presentFighter == Fighter)
        {
            Init(replaceFighter);
        }
    }

    private void OnFighterHealthChange(Fighter fighter)
    {
        // Zero or negative health tints only the Avatar image dark grey; the hero torso and head
        // keep their colors.
        if (fighter.Health <= 0)
        {
            Avatar.color = new Color(0.2f, 0.2f, 0.2f);
        }
        else
        {
            Avatar.color = Color.white;
        }
    }

    private void Subscribe(Fighter fighter)
    {
        fighter.OnFighterRankChange += OnFighterChange;
        fighter.OnFighterStartsTraining += OnFighterStartsTraining;
        fighter.OnFighterFinishTraining += OnFighterStopsTraining;

        fighter.OnFighterHealthChange += OnFighterHealthChange;
    }

    private void Unsubscribe(Fighter fighter)
    {
        fighter.OnFighterRankChange -= OnFighterChange;
        fighter.OnFighterStartsTraining -= OnFighterStartsTraining;
        fighter.OnFighterFinishTraining -= OnFighterStopsTraining;

        fighter.OnFighterHealthChange -= OnFighterHealthChange;
    }
}
