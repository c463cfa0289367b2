/*
 * A UIPnlView panel that hooks a button click in Awake and plays the title BGM on Start; on click
 * it passes a fixed JSON friends-list string to LineManager.instance.callback_getMyGameFriends,
 * then calls LoginManager.instance.LoginStart. Show and Hide only defer to the base panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIpnlTest : UIPnlView
{
	public GameObject btnStartWorld;

	protected override void Awake()
	{
		base.Awake();

		// When the field is not set, the button must exist as a direct child named btnStartWorld,
		// since FindChild returns null otherwise.
		if (btnStartWorld == null) {
			btnStartWorld = transform.FindChild("btnStartWorld").gameObject;
		}
		
		// Removing the handler before adding it keeps exactly one OnStartWorld subscription if it
		// was already attached.
		UIEventListener.Get(btnStartWorld).onClick -= OnStartWorld;
		UIEventListener.Get(btnStartWorld).onClick += OnStartWorld;
	}
	
	void Start()
	{
		SoundManager.instance.PlayBGM (Bgm.title);
	}

	#region Override Private Methods

	public override void Show (string dataStr, Dictionary<string, string> options)
	{
		base.Show (dataStr, options);
	}

	public override void Hide ()
	{
		base.Hide ();
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}
	#endregion

	private void OnStartWorld(GameObject go)
	{
		string jsonStr = "{\"serviceId\":getMyGameFriends,\"status\":0,\"registTime\":1406288284329,\"RstMsg\":{\"userList\":[{\"displayName\":\"Sample User\",\"mid\":\"u00000000000000000000000000000001\",\"pictureUrl\":\"http://profile.example/sample-user\"}],\"display\":50,\"start\":1,\"total\":1,\"count\":1}}";
		LineManager.instance.callback_getMyGameFriends(jsonStr);

		LoginManager.instance.LoginStart ();
	}
}
