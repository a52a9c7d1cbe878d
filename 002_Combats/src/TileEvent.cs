/// <summary>
/// Callback receiving a tile coordinate as an int2.
/// </summary>
public delegate void TileEvent(int2 tile);
