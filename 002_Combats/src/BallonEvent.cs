/// <summary>
/// Callback receiving the ResourceBalloonController a balloon event concerns.
/// </summary>
public delegate void BallonEvent(ResourceBalloonController balloon);
