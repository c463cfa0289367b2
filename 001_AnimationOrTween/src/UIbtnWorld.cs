/*
 * A world-select button: setting worldId shows it one-based as "World N", e.g. 0 shows "World 1",
 * and OnLock and UnLock toggle a lock icon together with the public bLock flag.
 */
using UnityEngine;

public class UIbtnWorld : MonoBehaviour {
	private UILabel lblWorldNum;
	private UISprite imgLock;
	public bool bLock;

	private int _worldId;
	public int worldId {
		set {
			_worldId = value;
			// The setter can run before Awake, so it finds the label itself when needed.
			if(lblWorldNum == null)
				lblWorldNum = transform.FindChild("lblWorldNum").GetComponent<UILabel>();
			lblWorldNum.text = string.Format("World {0}", (_worldId + 1));
		}
		
		get {
			return _worldId;
		}
	}
	
	void Awake() {
		if(lblWorldNum == null)
			lblWorldNum = transform.FindChild("lblWorldNum").GetComponent<UILabel>();
		
		if(imgLock == null)
			imgLock = transform.FindChild("imgLock").GetComponent<UISprite>();
	}
	
	public void OnLock() {
		imgLock.gameObject.SetActive(true);
		bLock = true;
	}
	
	public void UnLock() {
		imgLock.gameObject.SetActive(false);
		bLock = false;
	}
}
