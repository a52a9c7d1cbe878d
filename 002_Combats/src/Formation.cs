/*
 * Team formations. None is zero and means unset, which Combats.Formations lacks.
 */
using System.Xml.Serialization;

public enum Formation
{
    None,
    Defensive,
    Neutral,
    Offensive
}
