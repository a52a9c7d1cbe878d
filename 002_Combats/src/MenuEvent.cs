/// <summary>
/// Callback receiving a HudMenu and a closeAll flag.
/// </summary>
public delegate void MenuEvent(HudMenu menu, bool closeAll);
