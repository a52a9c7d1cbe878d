/*
 * Trainable fighter stats. This global enum takes precedence over System.Attribute where System is
 * imported.
 */
using System;
using System.Xml.Serialization;

public enum Attribute
{
    Attack,
    Defense,
    Speed,
    Health
}
