/// <summary>
/// Two-argument generic void delegate, overloading Callback by arity.
/// </summary>
public delegate void Callback<T, U>(T arg1, U arg2);
