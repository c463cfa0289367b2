using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character's animation list, one entry per AnimationKind in enum order. When nothing filled
/// it, each kind gets an entry playing the clip named after the kind in lower case (CharacterMgr.IsAllIdle
/// looks for "idle"), with face 0 and no effect.
/// </summary>
public class CharacterAnimationInfo : MonoBehaviour
{
	public List<CharaAnimationData> animationDatas = new List<CharaAnimationData>();

	void Awake()
	{
		if (animationDatas.Count > 0)
			return;

		for (AnimationKind kind = AnimationKind.BIG; kind <= AnimationKind.WALK; kind++)
		{
			CharaAnimationData data = new CharaAnimationData();
			data.kind = kind;
			data.animationName = kind.ToString().ToLowerInvariant();
			data.faceDataIds.AddRange(new int[] { 0, 0, 0 });
			animationDatas.Add(data);
		}
	}
}
