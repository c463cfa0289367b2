/*
 * Starts a cutscene from the player's stage state and returns to stage select afterwards. When the
 * current stage is 1 it shows the opening; otherwise it maps the play stage number to one of the
 * stage cutscene objects. Stage numbers with no cutscene go to stage select after a short delay,
 * and the end-of-cutscene animation event also goes to stage select.
 */
using UnityEngine;
using System.Collections;

public class CutSceneManager : MonoBehaviour {
	public GameObject goContainer;
	public GameObject openning;
	public GameObject[] stages;
	

  private void Awake()
  {
  }
	// Use this for initialization
	private void Start ()
  {
	  int newNum = 0;
	  if (PlayerInfo.instance.currStage == 1) {
		  openning.gameObject.SetActive(true);
	  } else {
		  // Only these stage numbers have a cutscene; for example, stage 10 turns on stages[3].
		  switch (GameData.playStageNumber)
		  {
		  case 3:

			  newNum = 0;
			  break;
		  case 5:
			  newNum = 1;
			  break;
		  case 7:
			  newNum = 2;
			  break;
		  case 10:
			  newNum = 3;
			  break;
		  case 14:
			  newNum = 4;
			  break;
		  case 15:
			  newNum = 5;
			  break;
		  default:
			  // The early return skips the stages[newNum] activation below.
			  StartCoroutine(ChangeStage(0.15f));
			  return;
		  }
		  stages[newNum].gameObject.SetActive(true);
	  }
  }

  private IEnumerator ChangeStage(float delay)
	{
		// Yields one frame first, so the 0.15 second wait starts only after Start has finished.
		yield return null;
		yield return new WaitForSeconds(delay);
		SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
	}

	void OnAnimationEvent(AniTrggerEvent eventKind)
	{
		if (eventKind == AniTrggerEvent.EndCutSceneAni)
		{
			SceneManager.instance.ChangeState(SCENE_STATE.SELECT_STAGE);
		}
	}
}
