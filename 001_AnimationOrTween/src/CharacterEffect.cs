using UnityEngine;

/// <summary>
/// A character effect prefab (Resources/Effect/Character/), shown while it plays.
/// </summary>
public class CharacterEffect : MonoBehaviour
{
	public CharaEffectKind kind = CharaEffectKind.NONE;

	public void Play()
	{
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}
}
