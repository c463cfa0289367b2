/// <summary>
/// A float kept for in-game times and table values, masked in memory by SecurityData as Sfloat
/// keeps its value; converts both ways, and its default reads 0.
/// </summary>
public struct Xfloat
{
	int sum;
	byte[] _value;

	public static implicit operator Xfloat(float v)
	{
		Xfloat x = new Xfloat();
		x._value = SecurityData.Encrypt(v.ToString(), ref x.sum);
		return x;
	}

	public static implicit operator float(Xfloat x)
	{
		return x._value == null ? 0 : float.Parse(SecurityData.Decrypt(x._value, x.sum));
	}

	public override string ToString()
	{
		return ((float)this).ToString();
	}
}
