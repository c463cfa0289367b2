using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character's face textures, indexed by CharaAnimationData.faceDataIds. When nothing filled it,
/// it holds one face with no texture.
/// </summary>
public class CharacterFaceInfo : MonoBehaviour
{
	public List<CharaFaceData> faceDatas = new List<CharaFaceData>();

	void Awake()
	{
		if (faceDatas.Count == 0)
			faceDatas.Add(new CharaFaceData());
	}
}
