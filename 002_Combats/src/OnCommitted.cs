/// <summary>
/// Callback receiving a committed Command and its BackendResponse.
/// </summary>
public delegate void OnCommitted(Command command, BackendResponse backendResponse);
