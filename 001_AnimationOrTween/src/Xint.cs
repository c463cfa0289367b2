/// <summary>
/// An int kept for the in-game counters and table values, masked in memory by SecurityData as Sint
/// keeps its value; converts both ways, and its default reads 0.
/// </summary>
public struct Xint
{
	int sum;
	byte[] _value;

	public static implicit operator Xint(int v)
	{
		Xint x = new Xint();
		x._value = SecurityData.Encrypt(v.ToString(), ref x.sum);
		return x;
	}

	public static implicit operator int(Xint x)
	{
		return x._value == null ? 0 : int.Parse(SecurityData.Decrypt(x._value, x.sum));
	}

	public override string ToString()
	{
		return ((int)this).ToString();
	}
}
