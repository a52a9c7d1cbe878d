/// <summary>
/// Tween loop modes loop and pingPong, with loop as the zero value.
/// </summary>
public enum LoopType
{
    loop,
    pingPong
}
