/*
 * Buildable structure kinds, with Unknown as the zero default.
 */
using System.Xml.Serialization;

public enum BuildingType
{
    Unknown,
    Stadium,
    GoldMine,
    ManaExtractor,
    ResearchCenter,
    TrainCircus,
    AlchemyLaboratory,
    HeroesQuarry
}
