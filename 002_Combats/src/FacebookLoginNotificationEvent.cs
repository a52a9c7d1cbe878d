/// <summary>
/// Callback receiving the Facebook login state, where true means logged in.
/// </summary>
public delegate void FacebookLoginNotificationEvent(bool isLoggedIn);
