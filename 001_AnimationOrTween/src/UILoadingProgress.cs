/*
 * A spinning loading indicator kept as a single instance. CreateInstance loads the prefab once,
 * instantiates it off-screen and keeps it across scene loads. The static SetActive creates the
 * indicator on demand when showing it, and when hiding, acts only if it exists. Start keeps the
 * first instance and destroys later copies, and Update turns the spinner 30 degrees every 0.1
 * seconds of real time.
 */
using UnityEngine;
using System;

public class UILoadingProgress : MonoBehaviour
{
	public static UILoadingProgress instance = null;
	private static UnityEngine.Object resourceData = null;
	public UISprite mask;
	public GameObject loading;
	static Vector3 popupPos = new Vector3 (-2000, -1000, -1000);	
	float _timeNextAngle;
	static float timeProgressSec = 1f;
	public static void CreateInstance(){
		if (instance == null) {
			// リソースデータロード
			if (resourceData == null) {
				resourceData = Resources.Load ("UILoadingProgress", typeof(UILoadingProgress));
			}
			
			// ポップアップの生成
			instance = Instantiate (resourceData) as UILoadingProgress;
			// 場所を見えないところに移動
			instance.gameObject.transform.position = popupPos;
			// スクリプト破棄されないように
			DontDestroyOnLoad(instance.gameObject);
			
		}

	}
	public static void SetActive(bool isView_p)
	{
		SetActive (isView_p, 1);
	}
	public static void SetActive(bool isView_p, float progressViewSec_p)
	{
		timeProgressSec = progressViewSec_p;
		if (isView_p) {
			CreateInstance();
			instance.gameObject.SetActive(true);
		} else {
			if(instance != null)instance.gameObject.SetActive(false);
		}
	}
	// Use this for initialization
	void Start ()
	{
		if (instance == null || instance == this) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	void OnDestroy ()
	{
		if(instance == this)instance = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Using real time since startup keeps the spinner turning even when Time.timeScale is
		// zero.
		if (_timeNextAngle < Time.realtimeSinceStartup) {
			loading.gameObject.transform.Rotate(Vector3.forward * -30f);
			_timeNextAngle = Time.realtimeSinceStartup + 0.1f;
		}
	}
}
