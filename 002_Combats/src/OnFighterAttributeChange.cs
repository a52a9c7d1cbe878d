/*
 * Callback receiving a fighter and the changed Attribute. The global enum is chosen here over
 * System.Attribute.
 */
using System;

public delegate void OnFighterAttributeChange(Fighter fighter, Attribute attribute);
