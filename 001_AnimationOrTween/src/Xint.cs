/// <summary>
/// An int kept for the in-game counters and table values; converts both ways, and its default
/// reads 0.
/// </summary>
public struct Xint
{
	int _value;

	public static implicit operator Xint(int v)
	{
		Xint x;
		x._value = v;
		return x;
	}

	public static implicit operator int(Xint x)
	{
		return x._value;
	}

	public override string ToString()
	{
		return _value.ToString();
	}
}
