/*
 * Holds a long only in masked form: the constructor encrypts its decimal text through
 * SecurityData.Encrypt, keeping the bytes and checksum. Every read, comparison or increment
 * decrypts and parses it back through the implicit long conversion, and arithmetic results are
 * re-encrypted into new instances.
 */
using System;
using UnityEngine;

public class Slong
{
	public long orgValue;
	public int sum;

	public byte[] _value;
	
	
	public Slong(long v)
	{
		// 1000 is stored as "1000", so sum becomes 49 + 48 + 48 + 48 = 193.
		_value = SecurityData.Encrypt(v.ToString(), ref sum);
	}

	public override string ToString()
	{
		return String.Format("" + (long)this);
	}
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if(obj==null) return false;
		Slong item = obj as Slong;
		if ((object)item == null) return false;
		
		long first = (long)this;
		long second = (long)item;
		
		return first == second;
	}

	
	public static implicit operator Slong(long v)
	{
		return new Slong(v);
	}
	
	public static implicit operator long(Slong sValue)
	{
		// When the stored sum does not match, Decrypt returns "0" and the value reads as 0.
		return long.Parse(SecurityData.Decrypt(sValue._value, sValue.sum));
	}

	public static Slong operator ++(Slong s1)
	{
		// Decrypts, adds one and encrypts a new Slong; the operand object is left unchanged.
		return s1 = (Slong)((long)s1 + 1);
	}
	
	public static Slong operator --(Slong s1)
	{
		return s1 = (Slong)((long)s1 - 1);
	}
	
	public static bool operator ==(Slong s1, Slong s2)
	{
		long first = (long)s1;
		long second = (long)s2;
		
		return first == second;
	}
	
	public static bool operator !=(Slong s1, Slong s2)
	{
		long first = (long)s1;
		long second = (long)s2;
		
		return !(first == second);
	}
	
	public static bool operator <(Slong s1, Slong s2)
	{
		long first = (long)s1;
		long second = (long)s2;
		
		return first < second;
	}
	
	public static bool operator >(Slong s1, Slong s2)
	{
		long first = (long)s1;
		long second = (long)s2;
		
		return first > second;		
	}
	
	public static bool operator >=(Slong s1, Slong s2)
	{
		long first = (long)s1;
		long second = (long)s2;
		
		return first >= second;		
	}
	
	public static bool operator <=(Slong s1, Slong s2)
	{
		long first = (long)s1;
		long second = (long)s2;
		
		return first <= second;		
	}
}
