using UnityEngine;
using System;

/// <summary>
/// An effect that plays with a character animation, placed at offset from the character's fx
/// point.
/// </summary>
[Serializable]
public class CharaEffectData
{
	public CharaEffectKind kind = CharaEffectKind.NONE;
	public Vector2 offset;
}
