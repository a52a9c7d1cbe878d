/// <summary>
/// Currencies for the heroes quarry: gold or shields.
/// </summary>
public enum HeroesQuarryCurrency
{
    Gold,
    Shields
}
