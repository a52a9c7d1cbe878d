/// <summary>
/// Same signature as OnCommitted: a Command with its BackendResponse, used for errors.
/// </summary>
public delegate void OnBackendError(Command command, BackendResponse backendResponse);
