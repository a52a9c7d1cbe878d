/*
 * Building roles: generic, or a building that generates resources.
 */
using System.Xml.Serialization;

public enum BuildingFunction
{
    Generic,
    ResourceGenerator
}
