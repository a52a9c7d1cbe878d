/// <summary>
/// Kinds of game data: buildings, training, fighters, heroes and resources.
/// </summary>
public enum DataType
{
    Building,
    Training,
    Fighter,
    Hero,
    Resource
}
