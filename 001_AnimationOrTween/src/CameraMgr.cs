/*
 * Keeps a scene-wide singleton that holds the main, UI, effect, tk2d and loading cameras, each
 * found by the layer it renders through NGUITools.FindCameraForLayer. The lookups run in Awake and
 * again from OnLevelWasLoaded, so the references follow the current scene. The on/off methods look
 * a camera up again when its field is null. The conversion methods pass a position through one
 * camera's WorldToViewportPoint and then another camera's ViewportToWorldPoint to carry it between
 * camera spaces.
 */
using UnityEngine;

public class CameraMgr : MonoBehaviour {

	public Camera mainCam;
	public Camera uiCam;
	public Camera effectCam;
	public Camera tk2dCam;
	public Camera loadingCam;

	/// <summary>
	/// Set in Awake with no check for an existing instance, so the last CameraMgr to wake is the
	/// one other classes reach.
	/// </summary>
	public static CameraMgr instance;

	void Awake()
	{
		instance = this;		
		InitScene();		
	}

	void Start () 
	{	
	}
	
	void OnLevelWasLoaded()
	{
		InitScene();
	}
	
	public void InitScene()
	{
		// A layer with no camera leaves its field null; OnCamera retries the lookup, while
		// OffCamera and AllOffCmaera skip null fields.
		mainCam = NGUITools.FindCameraForLayer(SceneManager.mainCamLayer);
		uiCam = NGUITools.FindCameraForLayer(SceneManager.guiLayer);
		effectCam = NGUITools.FindCameraForLayer(SceneManager.effectLayer);
		tk2dCam = NGUITools.FindCameraForLayer(SceneManager.td2kLayer);
		loadingCam = NGUITools.FindCameraForLayer(SceneManager.loadingLayer);
	}

	public void OnCamera(CAMERA_KIND kind)
	{
		// Each case retries the layer lookup only when the cached field is null, then activates
		// that camera's GameObject; a kind with no case does nothing.
		switch( kind )
		{
		case CAMERA_KIND.MAIN:
			if( mainCam == null )
				mainCam = NGUITools.FindCameraForLayer(SceneManager.mainCamLayer);
			mainCam.gameObject.SetActive(true);		
			break;
			
		case CAMERA_KIND.UI:
			if( uiCam == null )
				uiCam = NGUITools.FindCameraForLayer(SceneManager.guiLayer);
			uiCam.gameObject.SetActive(true);
			break;
			
		case CAMERA_KIND.EFFECT:
			if( effectCam == null )
				effectCam = NGUITools.FindCameraForLayer(SceneManager.effectLayer);
			effectCam.gameObject.SetActive(true);
			break;
			
		case CAMERA_KIND.TD2K:
			if( tk2dCam == null )
				tk2dCam = NGUITools.FindCameraForLayer(SceneManager.td2kLayer);
			tk2dCam.gameObject.SetActive(true);
			break;

		case CAMERA_KIND.LOADING:
			if( loadingCam == null )
				loadingCam = NGUITools.FindCameraForLayer(SceneManager.loadingLayer);
			loadingCam.gameObject.SetActive(true);
			break;
		}
	}
	
	public void OffCamera(CAMERA_KIND kind)
	{
		switch( kind )
		{
		case CAMERA_KIND.MAIN:
			if( mainCam != null )
				mainCam.gameObject.SetActive(false);
			break;
			
		case CAMERA_KIND.UI:
			if( uiCam != null )
				uiCam.gameObject.SetActive(false);
			break;
			
		case CAMERA_KIND.EFFECT:
			if( effectCam != null )
				effectCam.gameObject.SetActive(false);
			break;
			
		case CAMERA_KIND.TD2K:
			if( tk2dCam != null )
				tk2dCam.gameObject.SetActive(false);
			break;

		case CAMERA_KIND.LOADING:
			if( loadingCam != null )
				loadingCam.gameObject.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// Deactivates the tk2d, effect, UI and main cameras but leaves the loading camera as it is.
	/// </summary>
	public void AllOffCmaera()
	{
		if( tk2dCam != null )
			tk2dCam.gameObject.SetActive(false);
		
		if( effectCam != null )
			effectCam.gameObject.SetActive(false);

		if( uiCam != null )
			uiCam.gameObject.SetActive(false);

		if( mainCam != null )
			mainCam.gameObject.SetActive(false);
	}
		
	public void Destroytd2kCam()
	{
		if( tk2dCam != null )
		{			
			// DestroyImmediate removes the object at once, and the field is nulled so
			// GetTk2dCamera returns null and OnCamera(TD2K) looks the camera up again.
			DestroyImmediate( tk2dCam.gameObject );
			tk2dCam = null;
		}
	}
	
	public Vector2 ConvertTk2dToEffectPos(Vector3 srcPosition)
	{
		// Goes through viewport space: the tk2d world position becomes viewport coordinates, then
		// comes back out through the effect camera at the same relative screen spot; returning the
		// Vector3 as a Vector2 drops z.
		Vector3 convertPos = effectCam.ViewportToWorldPoint(tk2dCam.WorldToViewportPoint(srcPosition));
		return convertPos;
	}

	// NGUI 존재하면서 Tk2d가 uiCam 이후에 그려지는 상황일때만 사용가능
	public Vector3 ConvertMainToTk2dPos(Vector3 srcPosition)
	{
		Vector3 convertPos = tk2dCam.ViewportToWorldPoint(mainCam.WorldToViewportPoint(srcPosition));		
		// ViewportToWorldPoint reuses the source point's distance from the first camera as depth,
		// so z is reset to 0 afterward.
		convertPos.z = 0f;
		return convertPos;
	}

	// NGUI 존재하면서 Tk2d가 uiCam 이후에 그려지는 상황일때만 사용가능
	public Vector3 ConvertMainToNGUIPos(Vector3 srcPosition)
	{
		Vector3 convertPos = uiCam.ViewportToWorldPoint(mainCam.WorldToViewportPoint(srcPosition));		
		// Same z reset as ConvertMainToTk2dPos, here from main-camera space into UI-camera space.
		convertPos.z = 0f;
		return convertPos;
	}

	// NGUI 존재하면서 Tk2d가 uiCam 이후에 그려지는 상황일때만 사용가능
	public Vector3 ConvertNGUIToMainPos(Vector3 srcPosition)
	{
		Vector3 convertPos = mainCam.ViewportToWorldPoint(uiCam.WorldToViewportPoint(srcPosition));		
		// The reverse of ConvertMainToNGUIPos, with the same z reset.
		convertPos.z = 0f;
		return convertPos;
	}

	public tk2dCamera GetTk2dCamera()
	{
		// Returns null when no tk2d camera is cached, including after Destroytd2kCam.
		if( tk2dCam != null )
			return tk2dCam.GetComponent<tk2dCamera>();
		return null;
	}
}
