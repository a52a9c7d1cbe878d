/// <summary>
/// Generic callback for a Process&lt;T&gt;, where T must implement IProcessable.
/// </summary>
public delegate void OnProcessEvent<T>(Process<T> process) where T : IProcessable;
