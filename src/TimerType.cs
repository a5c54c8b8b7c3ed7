/// <summary>
/// Timer kinds: Once is 0, Repeat is 1 and UnKnown is -1.
/// </summary>
public enum TimerType
{
    UnKnown = -1,
    Once = 0,
    Repeat,
}
