/// <summary>
/// Letter ranks after Unknown: D has the value 1 and A has the value 4.
/// </summary>
public enum Rank
{
    Unknown,
    D,
    C,
    B,
    A
}
