/// <summary>
/// One-argument generic void delegate that shares the name Callback through arity.
/// </summary>
public delegate void Callback<T>(T arg1);
