/// <summary>
/// Callback receiving the NotificationRow that a notification event concerns.
/// </summary>
public delegate void NotificationEvent(NotificationRow notification);
