/*
 * Resource kinds, including time and training slots, with Unknown as zero.
 */
using System.Xml.Serialization;

public enum Resource
{
    Unknown,
    Gold,
    Mana,
    Shields,
    Time,
    TrainingSlot
}
