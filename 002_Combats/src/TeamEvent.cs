/// <summary>
/// Callback receiving the Team that a team event concerns.
/// </summary>
public delegate void TeamEvent(Team team);
