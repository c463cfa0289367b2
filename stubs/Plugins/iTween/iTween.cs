// Stand-in for iTween (the tweening plug-in). Tweens take no time here: each one puts the object at its
// end value at once. The game waits out the tween's time with WaitForSeconds and passes no oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public enum EaseType { easeOutBack, easeInBack, easeOutCubic, easeOutCirc }

	/// <summary>Name/value pairs; iTween reads the names case-insensitively.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		if (IsLocal(args)) t.localPosition = Pick(args, "position", t.localPosition);
		else t.position = Pick(args, "position", t.position);
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		target.transform.localPosition += Pick(args, "amount", Vector3.zero);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		target.transform.localScale = Pick(args, "scale", target.transform.localScale);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		if (IsLocal(args)) t.localEulerAngles = Pick(args, "rotation", t.localEulerAngles);
		else t.eulerAngles = Pick(args, "rotation", t.eulerAngles);
	}

	/// <summary>The amount is in whole turns, as in iTween.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		target.transform.localEulerAngles += Pick(args, "amount", Vector3.zero) * 360f;
	}

	/// <summary>Nothing is ever running: every tween has already ended.</summary>
	public static void Stop(GameObject target) { }

	static bool IsLocal(Hashtable args)
	{
		return args.Contains("islocal") && (bool)args["islocal"];
	}

	/// <summary>The Vector3 under key, else v with the x/y/z values given one by one.</summary>
	static Vector3 Pick(Hashtable args, string key, Vector3 v)
	{
		if (args.Contains(key)) return (Vector3)args[key];
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}
}
