/// <summary>
/// Ranking classes after Unknown, from Bronze at 1 up to Champions at 4.
/// </summary>
public enum RankingClass
{
    Unknown,
    Bronze,
    Silver,
    Gold,
    Champions
}
