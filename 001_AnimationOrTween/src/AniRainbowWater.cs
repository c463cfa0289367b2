using UnityEngine;

/// <summary>
/// Rainbow water animation over a tile, facing the tile's direction. The fill, loop and shot clips
/// are named "Fill" + level, "Loop" and "Shot" on its Animation; Stop removes the object.
/// </summary>
public class AniRainbowWater : MonoBehaviour
{
	public void Rotate(TILE_DIR dir)
	{
		transform.localEulerAngles = new Vector3(0f, 0f, -90f * (int)dir);
	}

	public void PlayFill(int fillLv)
	{
		animation.Play("Fill" + fillLv);
	}

	public void PlayLoop()
	{
		animation.Play("Loop");
	}

	public void PlayShot()
	{
		animation.Play("Shot");
	}

	public bool IsPlay()
	{
		return animation.isPlaying;
	}

	public void Stop()
	{
		animation.Stop();
		Destroy(gameObject);
	}
}
