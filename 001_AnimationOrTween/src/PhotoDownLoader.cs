using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one player photo on the NGUI texture of its object, as PhotoDownLoaderTK2D does on a
/// 2D Toolkit sprite: init clears it and sets the size, down fetches the URL and shows the picture.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class PhotoDownLoader : MonoBehaviour
{
	public string url = string.Empty;
	protected Vector2 photoSize = new Vector2(63, 63);

	private UITexture _ut;

	private UITexture ut
	{
		get {
			if (_ut == null) {
				_ut = GetComponent<UITexture>();
			}

			return _ut;
		}
	}

	public void init()
	{
		init(string.Empty);
	}

	public void init(string _url)
	{
		StopAllCoroutines();
		url = string.Empty;
		ut.mainTexture = null;
	}

	public void init(string _url, float _size)
	{
		photoSize.x = _size;
		photoSize.y = _size;

		init(_url);
	}

	public void SetPhotoSize(Vector2 vSize)
	{
		photoSize = vSize;
		ut.width = (int)photoSize.x;
		ut.height = (int)photoSize.y;
	}

	public void down(string _url)
	{
		// As in PhotoDownLoaderTK2D, a URL whose name is "404" is never fetched.
		if (string.IsNullOrEmpty(_url) || _url.EndsWith("/404"))
			return;

		url = _url;
		StartCoroutine(_doDownLoad());
	}

	IEnumerator _doDownLoad()
	{
		WWW www = new WWW(url);

		yield return www;

		// Pictures 10 pixels wide or narrower are not shown.
		if (www.error == null && www.texture != null && www.texture.width > 10)
		{
			ut.mainTexture = www.texture;
			SetPhotoSize(photoSize);
		}
		www.Dispose();
	}
}
