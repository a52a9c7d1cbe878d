/// <summary>
/// Callback receiving the FormationToggle that raised the event.
/// </summary>
public delegate void ToggleEvent(FormationToggle toggle);
