/// <summary>
/// Callback receiving the HudMenu that a HUD event concerns.
/// </summary>
public delegate void HudEvent(HudMenu menu);
