/// <summary>
/// Three-argument generic void delegate, overloading Callback by arity.
/// </summary>
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
