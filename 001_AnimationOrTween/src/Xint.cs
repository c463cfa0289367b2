/// <summary>
/// An int kept for the in-game counters and table values, masked in memory by the Sint it holds;
/// converts both ways, and its default reads 0.
/// </summary>
public struct Xint
{
	Sint _value;

	public static implicit operator Xint(int v)
	{
		Xint x;
		x._value = v;
		return x;
	}

	public static implicit operator int(Xint x)
	{
		return (object)x._value == null ? 0 : (int)x._value;
	}

	public override string ToString()
	{
		return ((int)this).ToString();
	}
}
