using UnityEngine;

/// <summary>
/// The reward box dropped after a fever, with its spot light.
/// </summary>
public class BoxAnimation : MonoBehaviour
{
	public GameObject spotLight;

	public void Play()
	{
		spotLight.SetActive(true);
		animation.Play();
	}

	public void OffSpotLight()
	{
		spotLight.SetActive(false);
	}
}
