/// <summary>
/// Void delegate taking a command string and untyped data that the handler must cast.
/// </summary>
public delegate void RequestComplete(string cmd, object data);
