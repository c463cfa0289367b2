using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One character animation: the clip (found by animationName when not set), its speed, which face
/// to show, and the effects that play with it.
/// </summary>
[Serializable]
public class CharaAnimationData
{
	public AnimationKind kind;
	public string animationName;
	public AnimationClip animationClip;
	public float aniSpeed = 1f;
	public FaceOutType faceOutType = FaceOutType.ONE;
	public List<int> faceDataIds = new List<int>();
	public List<CharaEffectData> effectDatas = new List<CharaEffectData>();

	public bool IsContainEffect()
	{
		return effectDatas.Count > 0;
	}
}
