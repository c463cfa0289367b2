/*
 * Holds an int only in masked form: the constructor encrypts its decimal text through
 * SecurityData.Encrypt, keeping the bytes and checksum. Every read, comparison or increment
 * decrypts and parses it back through the implicit int conversion, and arithmetic results are
 * re-encrypted into new instances.
 */
using System;
using UnityEngine;

public class Sint
{
	public int orgValue;
	// check sum
	public int sum;

	public byte[] _value;
	
	
	public Sint(int v)
	{
		// −7 is stored as "-7", so sum becomes 45 + 55 = 100.
		_value = SecurityData.Encrypt(v.ToString(), ref sum);
	}

	public override string ToString()
	{
		return String.Format("" + (int)this);
	}
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if(obj==null) return false;
		Sint item = obj as Sint;
		if ((object)item == null) return false;
		
		int first = (int)this;
		int second = (int)item;
		
		return first == second;
	}

	
	public static implicit operator Sint(int v)
	{
		return new Sint(v);
	}
	
	public static implicit operator int(Sint sValue)
	{
		// When the stored sum does not match, Decrypt returns "0" and the value reads as 0.
		return int.Parse(SecurityData.Decrypt(sValue._value, sValue.sum));
	}

	public static Sint operator ++(Sint s1)
	{
		// Decrypts, adds one and encrypts a new Sint, e.g. 41 becomes a fresh instance holding 42;
		// the operand object is left unchanged.
		return s1 = (Sint)((int)s1 + 1);
	}
	
	public static Sint operator --(Sint s1)
	{
		return s1 = (Sint)((int)s1 - 1);
	}
	
	public static bool operator ==(Sint s1, Sint s2)
	{
		int first = (int)s1;
		int second = (int)s2;
		
		return first == second;
	}
	
	public static bool operator !=(Sint s1, Sint s2)
	{
		int first = (int)s1;
		int second = (int)s2;
		
		return !(first == second);
	}
	
	public static bool operator <(Sint s1, Sint s2)
	{
		int first = (int)s1;
		int second = (int)s2;
		
		return first < second;
	}
	
	public static bool operator >(Sint s1, Sint s2)
	{
		int first = (int)s1;
		int second = (int)s2;
		
		return first > second;		
	}
	
	public static bool operator >=(Sint s1, Sint s2)
	{
		int first = (int)s1;
		int second = (int)s2;
		
		return first >= second;		
	}
	
	public static bool operator <=(Sint s1, Sint s2)
	{
		int first = (int)s1;
		int second = (int)s2;
		
		return first <= second;		
	}
}
