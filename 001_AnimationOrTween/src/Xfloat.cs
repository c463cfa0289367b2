/// <summary>
/// A float kept for in-game times and table values; converts both ways, and its default reads 0.
/// </summary>
public struct Xfloat
{
	float _value;

	public static implicit operator Xfloat(float v)
	{
		Xfloat x;
		x._value = v;
		return x;
	}

	public static implicit operator float(Xfloat x)
	{
		return x._value;
	}

	public override string ToString()
	{
		return _value.ToString();
	}
}
