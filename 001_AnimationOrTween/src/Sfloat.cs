/*
 * Holds a float only in masked form: the constructor encrypts its ToString text through
 * SecurityData.Encrypt and keeps the bytes and checksum. Every read, comparison or increment
 * decrypts and parses it back through the implicit float conversion. Arithmetic happens on plain
 * floats and is converted back, creating a new instance each time.
 */
using System;
using UnityEngine;

public class Sfloat
{
	public float orgValue;
	public int sum;

	public byte[] _value;
	
	public Sfloat(float v)
	{
		// 2.5f is stored as "2.5", so sum becomes 50 + 46 + 53 = 149; ToString and float.Parse
		// both follow the current culture, so the text round-trips while that culture stays the
		// same.
		_value = SecurityData.Encrypt(v.ToString(), ref sum);
	}

	public override string ToString()
	{
		return String.Format("" + (float)this);
	}
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if(obj==null) return false;
		Sfloat item = obj as Sfloat;
		if ((object)item == null) return false;
		
		float first = (float)this;
		float second = (float)item;
		
		return first == second;
	}

	
	public static implicit operator Sfloat(float v)
	{
		return new Sfloat(v);
	}
	
	public static implicit operator float(Sfloat sValue)
	{
		// A checksum mismatch makes Decrypt return "0", so the value reads as 0f.
		return float.Parse(SecurityData.Decrypt(sValue._value, sValue.sum));
	}

	public static Sfloat operator ++(Sfloat s1)
	{
		// Builds a new Sfloat, e.g. 2.5 becomes a fresh instance holding 3.5; the operand object
		// itself is left unchanged.
		return s1 = (Sfloat)((float)s1 + 1);
	}
	
	public static Sfloat operator --(Sfloat s1)
	{
		return s1 = (Sfloat)((float)s1 - 1);
	}
	
	public static bool operator ==(Sfloat s1, Sfloat s2)
	{
		float first = (float)s1;
		float second = (float)s2;
		
		return first == second;
	}
	
	public static bool operator !=(Sfloat s1, Sfloat s2)
	{
		float first = (float)s1;
		float second = (float)s2;
		
		return !(first == second);
	}
	
	public static bool operator <(Sfloat s1, Sfloat s2)
	{
		float first = (float)s1;
		float second = (float)s2;
		
		return first < second;
	}
	
	public static bool operator >(Sfloat s1, Sfloat s2)
	{
		float first = (float)s1;
		float second = (float)s2;
		
		return first > second;		
	}
	
	public static bool operator >=(Sfloat s1, Sfloat s2)
	{
		float first = (float)s1;
		float second = (float)s2;
		
		return first >= second;		
	}
	
	public static bool operator <=(Sfloat s1, Sfloat s2)
	{
		float first = (float)s1;
		float second = (float)s2;
		
		return first <= second;		
	}
}
