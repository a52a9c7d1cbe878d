/// <summary>
/// Callback receiving the StoreBundle that a store event concerns.
/// </summary>
public delegate void StoreEvent(StoreBundle bundle);
