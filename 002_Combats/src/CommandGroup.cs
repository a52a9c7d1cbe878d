/*
 * Categories that group commands: user, fighter, building, team and tutorial.
 */
using System.Xml.Serialization;

public enum CommandGroup
{
    User,
    Fighter,
    Building,
    Team,
    Tutorial
}
