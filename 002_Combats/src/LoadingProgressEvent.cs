/// <summary>
/// Callback receiving loading progress as a float.
/// </summary>
public delegate void LoadingProgressEvent(float progress);
