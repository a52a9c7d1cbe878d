/// <summary>
/// Callback receiving the Building whose state changed.
/// </summary>
public delegate void OnBuildingChange(Building building);
