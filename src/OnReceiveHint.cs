/// <summary>
/// Callback type that takes one GameHint and returns nothing.
/// </summary>
public delegate void OnReceiveHint(GameHint hint);
