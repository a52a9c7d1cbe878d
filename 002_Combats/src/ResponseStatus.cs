/// <summary>
/// Two-state response status, with OK as the zero default.
/// </summary>
public enum ResponseStatus
{
    OK,
    KO
}
