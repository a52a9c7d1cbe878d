/// <summary>
/// Callback receiving the User after it changed.
/// </summary>
public delegate void OnUserChanged(User user);
