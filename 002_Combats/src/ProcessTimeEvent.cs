/// <summary>
/// Callback receiving a Process&lt;T&gt; and an int time, where T implements IProcessable.
/// </summary>
public delegate void ProcessTimeEvent<T>(Process<T> process, int time) where T : IProcessable;
