/*
 * Shows the stage ranking in six item slots: slots 0–2 hold the top scores and slots 3–5 hold the
 * scores near the player. SetInfo clears every slot and fills immediately if GameData.stagePassDic
 * already has the stage; otherwise it asks the server. The "STAGE_SCORE_LIST" message then reruns
 * the fill. The tab toggle slides rankingItem between local x 0 (top scores) and x -522 (near
 * scores).
 */
using UnityEngine;

public class UIPnlStageRanking : MonoBehaviour
{
	public UIPanel pnlRankingItem;	// Unity 유니티 UIPanel 을 참조합니다.
	public GameObject rankingItem;	// Unity 유니티 GameObject 를 참조합니다.
	public UIToggle chkRanking;		// Unity 유니티 UIToggle 을 참조합니다.
	public UIButton btnLineLogin;	// Unity 유니티 UIButton 을 참조합니다.

	/// <summary>
	/// The fill code indexes slots 0 through 5, so all six must be assigned.
	/// </summary>
	public UIStagePassItem[] stagePassItems = new UIStagePassItem[6];	// UIStagePassItem 의 배열 stagePassItems 을 선언 및 6개의 크기로 초기화합니다.

	private int stageNumber;			// int 형의 stageNumber 을 선언합니다.
	private bool showMyRanking;			// bool 형의 showMyRanking 을 선언합니다.
	private StagePassData stagePassData;// StagePassData 형의 stagePassData 을 선언합니다.

	// 초기화
	private void Awake()
	{
		UIEventListener.Get(btnLineLogin.gameObject).onClick -= OnClickLineLogin;
		UIEventListener.Get(btnLineLogin.gameObject).onClick += OnClickLineLogin;
	}


	// 시작
	private void Start()
	{
		LanguageManager.instance.ChangeAtlasByLanuage(this.gameObject);
		// When the score list arrives, SetStagePassItems refills for whatever stageNumber the last
		// SetInfo stored.
		Messenger.AddListener("STAGE_SCORE_LIST", SetStagePassItems);
	}

	// 정보 설정
	public void SetInfo(bool isReusltFinishGame)
	{
		// When true, SetStagePassItems slides straight to the player's own ranking once data is
		// present.
		showMyRanking = isReusltFinishGame;
		stageNumber = GameData.playStageNumber;
		chkRanking.value = true;
		
		pnlRankingItem.gameObject.SetActive(true);
		btnLineLogin.gameObject.SetActive(false);

		// Guest users see the login button instead of the list, but the data is still requested
		// and filled below.
		if (GameData.guestLogin)
		{
			pnlRankingItem.gameObject.SetActive(false);
			btnLineLogin.gameObject.SetActive(true);
		}

		// Snaps back to the top-score view without a tween.
		rankingItem.transform.localPosition = new Vector3(0, 0, 0);
		// The tab stays hidden until SetStagePassItems finds data for the stage.
		chkRanking.gameObject.SetActive(false);

		// Cached data is reused. Only a missing stage triggers a server request.
		if (GameData.stagePassDic.ContainsKey(stageNumber) == false)
		{
			LormevexServer.instance.SendGetStageScoreList(stageNumber);
		}

		for (int i = 0; i < stagePassItems.Length; i++)
		{
			// Clears each slot so that stale names from another stage are not shown while waiting.
			stagePassItems[i].SetStagePassItem(string.Empty, 0, 0, this.stageNumber);
		}

		// Returns early on a cache miss and waits for the message listener.
		SetStagePassItems();
	}

	// 깊이 설정
	public void SetPanelDepth(int depth)
	{
		this.pnlRankingItem.depth = depth;
	}

	// 스테이지 통과 항목 설정
	private void SetStagePassItems()
	{
		if (GameData.stagePassDic.ContainsKey(stageNumber))
		{
			stagePassData = GameData.stagePassDic[stageNumber];
		}
		else
		{
			return;
		}

		chkRanking.gameObject.SetActive(true);

		// 나의 랭킹 이동
		if (showMyRanking)
		{
			chkRanking.value = false;
			MoveRankingPanel(true);
		}

		//상위
		P_StageScore[] topScore = stagePassData.topScore;

		if (topScore != null)
		{
			// Always three slots. For example, with two top scores slots 0 and 1 are shown and
			// slot 2 is hidden, and entries past the third are ignored.
			for (int i = 0; i < 3; i++)
			{
				if (i >= topScore.Length)
				{
					stagePassItems[i].gameObject.SetActive(false);
				}
				else
				{
					stagePassItems[i].gameObject.SetActive(true);
					stagePassItems[i].SetStagePassItem(topScore[i].userId, topScore[i].rank, topScore[i].score, this.stageNumber);

				}
			}
		}
		else
		{
			for (int i = 0; i < 3; i++)
			{
				stagePassItems[i].gameObject.SetActive(false);
			}
		}


		//중간
		P_StageScore[] nearScore = stagePassData.nearScore;
		if (nearScore != null)
		{
			for (int i = 0; i < 3; i++)
			{
				if (i >= nearScore.Length)
				{
					// Near scores use slots offset by 3, so nearScore[0] goes to slot 3.
					stagePassItems[i + 3].gameObject.SetActive(false);
				}
				else
				{
					stagePassItems[i + 3].gameObject.SetActive(true);
					stagePassItems[i + 3].SetStagePassItem(nearScore[i].userId, nearScore[i].rank, nearScore[i].score, this.stageNumber);
				}
			}
		}
		else
		{
			for (int i = 0; i < 3; i++)
			{
				stagePassItems[i + 3].gameObject.SetActive(false);
			}
		}
	}

	// 탭 항목 클릭시
	public void OnClickItemTab()
	{
		// Tab clicks are ignored while the tutorial is on top.
		if (UIMgr.instance.IsTopView(UI_VIEW.TUTORIAL))
			return;

		// A toggle value of true slides to the top scores, and false slides to the player's
		// ranking.
		if (chkRanking.value)
		{
			MoveRankingPanel(false);
		}
		else
		{
			MoveRankingPanel(true);
		}

		Debug.Log("test OnClickItemTab " + chkRanking.value);
	}
	
	/// <summary>
	/// 라인 로그인 버튼 클릭시
	/// </summary>
	/// <param name="go"></param>
	void OnClickLineLogin(GameObject go)
	{
		LineManager.instance.LeadLineLogin();
	}

	// 랭킹 패널 이동
	void MoveRankingPanel(bool toMyRanking)
	{
		float time = 0.8f;

		if (toMyRanking == false)
		{
			Vector3 movePosition = new Vector3(0, 0, 0);

			iTween.MoveTo(rankingItem, iTween.Hash(
													"position", movePosition, 
													"islocal", true,
													"time", time,
													"easetype", iTween.EaseType.easeOutCubic)
				   										);
		}
		else
		{
			// 서버 틀린 이벤트에 의해 nearScore 가 나오지 않을때를 대비
			if (stagePassData != null && stagePassData.nearScore != null)
			{
				// Without near scores the slide is skipped, so the panel stays where it is.
				Vector3 movePosition = new Vector3(-522, 0, 0);

				iTween.MoveTo(rankingItem, iTween.Hash(
				                                        "position", movePosition,
				                                        "islocal", true,
				                                        "time", time,
				                                        "easetype", iTween.EaseType.easeOutCubic));
			}

		}

		
	}

}
