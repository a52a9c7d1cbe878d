/*
 * Tutorial step identifiers: the main steps through FinishTutorial, followed by HeroesQuarry and
 * the Sandbox steps, with Unknown as zero. TutorialSave takes a string tutorialID, not this enum.
 */
using System.Xml.Serialization;

public enum TutorialStep
{
    Unknown,
    Presentation,
    CollectGold,
    RebuildStadium,
    FinishStadium,
    OpenStadium,
    DeployPlayerInField,
    ChangeAlineation,
    FirstAttack,
    BuildManaExtractor,
    FinishManaExtractor,
    CollectMana,
    HealPlayers,
    FinishTutorial,
    HeroesQuarry,
    SandboxBuyConstructors,
    SandboxHeroesQuarryOpened,
    SandboxTrainingCircusBuilt,
    SandboxFighterTraining,
    SandboxStadiumUpgraded
}
