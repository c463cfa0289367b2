using UnityEngine;
using System;

/// <summary>
/// One face texture of a character.
/// </summary>
[Serializable]
public class CharaFaceData
{
	public Texture texFace;
}
