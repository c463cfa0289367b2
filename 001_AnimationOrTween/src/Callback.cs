/// <summary>
/// Parameterless void delegate; invoking a null instance throws NullReferenceException.
/// </summary>
public delegate void Callback();
