/*
 * A stage-select button that caches its child labels and lock sprite by name, shows the stage
 * number through the stageId setter, and toggles the lock and star display. Init runs in Awake,
 * but the setter also finds the number label itself, so stageId can be set before Awake.
 */
using UnityEngine;

public class UIBtnStage : MonoBehaviour 
{
	UILabel lblStageNum;
	UILabel lblStarLevel;
	UISprite imgLock;

	public bool bLock;
	int _stageId = 0;	
	public int stageId
	{
		get { 
			return _stageId;
		} 
		set {
			_stageId = value;
			if (lblStageNum == null) 
			{
				lblStageNum = transform.FindChild ("lblNum").GetComponent<UILabel> ();
			}
			lblStageNum.text = string.Format(" Stage {0}", _stageId); 

		}
	}

	void Awake () 
	{
		Init ();
	}

	public void Init ()
	{
		if (lblStageNum == null) 
		{
			lblStageNum = transform.FindChild ("lblNum").GetComponent<UILabel> ();
		}
		if (lblStarLevel == null) 
		{
			lblStarLevel = transform.FindChild ("lblStar").GetComponent<UILabel> ();
		}
		if (imgLock == null) 
		{
			imgLock = transform.FindChild ("imgLock").GetComponent<UISprite> ();
		}
	}

	public void OnLock()
	{
		imgLock.gameObject.SetActive (true);	
		// Locking hides the star label, and UnLock does not show it again, so call SetStarLevel
		// after unlocking.
		lblStarLevel.gameObject.SetActive (false);
		bLock = true;
	}
	public void UnLock()
	{
		imgLock.gameObject.SetActive (false);
		bLock = false;
	}
	public void SetStarLevel( int starLevel )
	{
		if (starLevel == 0)
		{
			lblStarLevel.gameObject.SetActive (false);	
			return;
		}

		lblStarLevel.gameObject.SetActive (true);	
		lblStarLevel.text = string.Format( "Star {0}", starLevel); 	
	}
}
