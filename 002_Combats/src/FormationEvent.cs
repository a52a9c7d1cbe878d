/// <summary>
/// Callback receiving the Formation that a formation event concerns.
/// </summary>
public delegate void FormationEvent(Formation formation);
