/// <summary>
/// The rectangular banner version of PhotoDownLoader.
/// </summary>
public class PhotoDownLoaderEtc : PhotoDownLoader
{
	public void init(string _url, float _width, float _height)
	{
		photoSize.x = _width;
		photoSize.y = _height;

		init(_url);
	}
}
