/// <summary>
/// A float kept for in-game times and table values, masked in memory by the Sfloat it holds;
/// converts both ways, and its default reads 0.
/// </summary>
public struct Xfloat
{
	Sfloat _value;

	public static implicit operator Xfloat(float v)
	{
		Xfloat x;
		x._value = v;
		return x;
	}

	public static implicit operator float(Xfloat x)
	{
		return (object)x._value == null ? 0 : (float)x._value;
	}

	public override string ToString()
	{
		return ((float)this).ToString();
	}
}
