/// <summary>
/// Callback receiving the Fighter whose state changed.
/// </summary>
public delegate void OnFighterChange(Fighter fighter);
