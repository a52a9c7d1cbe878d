/*
 * Heal button and mana price for one fighter's health. Init binds a fighter, refreshes once and
 * subscribes to its health changes, and each change re-evaluates the price label and button. Heal
 * heals at once when enough mana is available. Otherwise it opens a dialog offering to exchange
 * the missing mana for shields, and heals only if the player accepts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingHealthController : MonoBehaviour
{
    public Text ManaCostText;

    public Button HealButton;

    public FighterHealth FighterHealth;

    public RectTransform HealthPriceLabel;

    public GameObject HealParticles;

    private Fighter mFighter;

    void OnDestroy()
    {
        if (mFighter != null)
        {
            Unsubscribe(mFighter);
        }
    }

    public void Init(Fighter fighter)
    {
        if (mFighter != null)
        {
            Unsubscribe(mFighter);
        }
        mFighter = fighter;

        FighterHealth.Init(mFighter);

        OnHealthChange(mFighter);

        Subscribe(mFighter);
    }

    public void Heal()
    {
        // The fighter's current health is passed as the level being paid for; a positive result is
        // treated as the mana still missing and goes on to be converted into shields.
        int extraMana = Checker.ExtraManaRequired(mFighter, Attribute.Health, mFighter.Health);
        if (extraMana > 0)
        {
            int extraShields = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Mana, extraMana);
            // The decline callback is empty, so declining heals nothing and shows no particles.
            Singleton<DefaultDialogManager>.Instance.ExchangeForShieldsDialog(Resource.Mana, extraMana, extraShields, OnExchangeShieldsAccept, () => { });
        }
        else
        {
            Singleton<Cache>.Instance.FighterHeal(mFighter, true);
            TriggerHealParticles();
        }
    }

    private void OnExchangeShieldsAccept()
    {
        Singleton<Cache>.Instance.FighterHeal(mFighter, true);
        TriggerHealParticles();
    }

    private void TriggerHealParticles()
    {
        if(HealParticles != null)
        {
            // Particles spawn at the parent's position, and only when a prefab is assigned.
            HealParticles.Spawn(transform.parent.position);
        }
    }

    private void OnHealthChange(Fighter fighter)
    {
        UpdateHealCost(fighter);

        int maxHealthLevel = fighter.IsHero == true ?
            Singleton<Configuration>.Instance.HeroesTrainingCost.MaxHealth(fighter.ID) :
            Singleton<Configuration>.Instance.FightersTrainingCost.MaxHealth;

        // Example: with a maximum health of 10, a fighter at 10 gets a disabled button and a
        // hidden price; at 9 both are active. Heroes read their maximum by ID, while other
        // fighters share one value.
        if (fighter.Health >= maxHealthLevel)
        {
            HealButton.interactable = false;
        }
        else
        {
            HealButton.interactable = true;
        }
    }

    private void UpdateHealCost(Fighter fighter)
    {
        int maxHealthLevel = fighter.IsHero == true ?
            Singleton<Configuration>.Instance.HeroesTrainingCost.MaxHealth(fighter.ID) :
            Singleton<Configuration>.Instance.FightersTrainingCost.MaxHealth;

        if (fighter.Health < maxHealthLevel)
        {
            HealthPriceLabel.gameObject.SetActive(true);

            // The price is the mana part of the training cost at the fighter's current health
            // level.
            int manaCost = fighter.IsHero == true ?
                Singleton<Configuration>.Instance.HeroesTrainingCost.Cost(fighter.ID, Attribute.Health, fighter.Health).GetCost(Resource.Mana) :
                Singleton<Configuration>.Instance.FightersTrainingCost.Cost(Attribute.Health, fighter.Health).GetCost(Resource.Mana);

            ManaCostText.text = manaCost.ToString();
        }
        else
        {
            HealthPriceLabel.gameObject.SetActive(false);
        }
    }

    private void Subscribe(Fighter fighter)
    {
        fighter.OnFighterHealthChange += OnHealthChange;
    }

    private void Unsubscribe(Fighter fighter)
    {
        fighter.OnFighterHealthChange -= OnHealthChange;
    }
}
