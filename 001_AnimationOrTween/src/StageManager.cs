using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSettingDefine;

/// <summary>
/// WorldMap 관리
/// </summary>
public class StageManager : MonoBehaviour 
{
	// static singleton
	public static StageManager instacne;

	/// <summary>
	/// 월드마다 1~7 까지 에피소드가 있다. 
	/// </summary>
	public enum State
	{
		StageOn,					// 스테이지 On
		StageClear,					// 스테이지 클리어 되었을때
		EpisodeClear,				// 에피소드 클리어 되었을때
		StageClearOpen,				// 클리어 + 다음스테이지 오픈될때
		EpisodeClearOpen,			// 클리어 + 다음에피소드 오픈될때
		EpisodeOn,					// 에피소드가 열리기 전날에 스테이지
	}

	/// <summary>
	/// 월드 부모
	/// </summary>
	private GameObject			_worldsParent;
	/// <summary>
	///  월드 6개의 Transform 
	/// </summary>
	public Transform[]          worlds				= new Transform[6];

	/// <summary>
	/// 최초 실행시 보여지는 Stage 번호, 에피소드가 오픈되는 스테이지번호
	/// </summary>
	private int 				_showStageNum;
	/// <summary>
	/// 보여지는 에피소드 번호
	/// </summary>
	private int 				_showEpisodeNum;
	/// <summary>
	/// 현재 상태
	/// </summary>
	public	State				state;

	/// <summary>
	/// StageSelect 목록 (로딩된것) string은 StageIndex
	/// </summary>
	private Dictionary<string, StageSelect>  stages			= new Dictionary<string, StageSelect>();
	/// <summary>
	/// SpawnStage 목록
	/// </summary>
	private Dictionary<string, SpawnStage> spawnStages		= new Dictionary<string, SpawnStage>();

	/// <summary>
	/// 에피소드 목록 
	/// </summary>
	private Dictionary<string, Episode> episodes			= new Dictionary<string, Episode>();

	/// <summary>
	/// 현재 출력된 Episode Cloud
	/// </summary>
	private List<GameObject> _episodeClouds = new List<GameObject>();

	// 지난번에 Open한 StageFriend
	int _lastOpenStageFriend = -1;
	// 지난번에 Open한 EpisodeFriend
	int _lastOpenEpisodeFriend = -1;

	/// <summary>
	/// 생성자
	/// </summary>
	public StageManager()
	{
	}

	/// <summary>
	/// awake
	/// </summary>
	void Awake()
	{
		// Single instance per scene; a second StageManager's Awake overwrites this reference, so
		// only the last awakened one is reachable.
		instacne = this;
	}

	/// <summary>
	/// start
	/// </summary>
	void Start()
	{
		// Fade starts before any world is loaded so the map's stepwise loading in loadWorld stays
		// hidden behind it.
		UIMgr.instance.OnFade(255f, 50f, 1.5f);

		// 월드 부모
		_worldsParent = transform.parent.gameObject;
		// 월드 로드
		StartCoroutine(loadWorld());
	}

	/// <summary>
	/// 월드 갱신
	/// </summary>
	private void RefreshWorld()
	{
		for (int i = 0; i < worlds.Length; ++i)
		{
			UpdateStageInfo(i);
		}
	}

	/// <summary>
	/// 전체 월드 로딩
	/// </summary>
	IEnumerator loadWorld()
	{
		// Waiting one frame lets every other object's Awake/Start run first, so PlayerInfo,
		// GameData and WorldScroll are ready before state is computed.
		yield return (null);
		// 상태를 만든 다음에 초기화한다
		// 상태 Update
		UpdateState();
		// 선택되어 질 Episode 결정
		SetShowEpisode();
		// 에피소드 15개의 스테이지 로딩
		for (int i = 0; i < worlds.Length; ++i) 
		{
			// Worlds load strictly in order, one after another; the stages and episodes
			// dictionaries must be complete before CheckUnlockStage reads them.
			yield return StartCoroutine(loadEpisode(i, false));
		}

		// 기획서에 나와있는데로 언락 체크
		CheckUnlockStage();

		// 에피소드 클라우드 생성
		yield return StartCoroutine(loadEpisodeClouds());
	}

	/// <summary>
	/// 월드 에피소드 로딩
	/// </summary>
	IEnumerator loadEpisode(int index, bool loading)
	{
		// Stage numbers are global across worlds: world index 2, slot 0 gives (2*15)+1 = 31, named
		// "Stage_31".
		Transform stagesTrans = worlds[index].FindChild("Stages");
		// 에피소드 당 15개 스테이지
		for (int i = 0; i < 15; ++i)
		{
			// 현재 스테이지 번호
			int stageNumber = (index * 15) + (i + 1);
			// 스테이지 이름
			string stageName = string.Format("Stage_{0:D2}", stageNumber);
			// 스테이지 찾기
			Transform stageTrans =  stagesTrans.FindChild(stageName);
			if (stageTrans != null)
			{
				StageSelect stage = stageTrans.GetComponent<StageSelect>();
				if (stage != null)
				{
					// 딕셔너리에 저장
					stages.Add(stageName, stage);
				}
			}

			// SpawnStage 얻기
			Transform spStageTrans = stagesTrans.FindChild(stageName + "_s");
			if (spStageTrans != null)
			{
				SpawnStage spStage   = spStageTrans.GetComponent<SpawnStage>();
				if (spStage != null)
				{
					// A stage may have both a placed StageSelect and a SpawnStage; the spawner is
					// kept so the StageSelect can be rebuilt after unloading.
					spawnStages.Add(stageName, spStage);
				}
			}

			// 로딩 중이면 한 프레임 쉰다
			if (loading)
			{
				yield return (null);
			}
		}

		// 15의 배수 인 에피소드 번호
		string episodeName = string.Format("Episode_{0:D2}", (index + 1) * 15);

		// 에피소드 찾기
		Episode episode = worlds[index].FindChild(episodeName).GetComponent<Episode>();
		// Add throws on a duplicate key, so calling loadEpisode twice for the same index without
		// clearing the dictionaries fails.
		episodes.Add(episodeName, episode);

		// 로딩 중이면 한 프레임 쉰다
		if (loading)
		{
			yield return (null);
		}
	}

	/// <summary>
	/// 해당 Episode의 Stage 들을 로드
	/// </summary>
	public void LoadEpisodeStage(int index, bool upScroll)
	{
		StartCoroutine(coLoadEpisodeStage(index, upScroll));
	}

	/// <summary>
	/// 해당 Episode의 Stage 들을 언로드
	/// </summary>
	public void UnLoadEpisodeStage(int index)
	{
		StartCoroutine(coUnloadEpisodeStage(index));
	}

	/// <summary>
	/// 해당 Episode의 Stage 로드
	/// </summary>
	IEnumerator coLoadEpisodeStage(int index, bool upScroll)
	{
		// 에피소드 쪽 처리 
		SetEpisodeInfo(index);

		for (int i = 0; i < 15; ++i)
		{
			int stageNumber = 0;
			if (upScroll)
			{
				stageNumber = (index * 15) + (i + 1);
			}
			else
			{
				// Downward scroll fills stages from the top of the episode: index 1 gives 30, 29,
				// ... 16, so the stages nearest the view appear first.
				stageNumber = (index * 15) + (15 - i);
			}
			string stageName = string.Format("Stage_{0:D2}", stageNumber);

			if (stages.ContainsKey(stageName))
			{
				stages[stageName].SetStageInfo();
			}
			else if (spawnStages.ContainsKey(stageName))
			{
				// Stages absent from the dictionary are created on demand from their spawner and
				// cached, so the next lookup finds them directly.
				StageSelect stageSelect = spawnStages[stageName].MakeStageSelect();
				stages.Add(stageName, stageSelect);
				stages[stageName].SetStageInfo();
			}
			else
			{
				Debug.Log("[StageManager] there is not spawnStage :" + stageName);
			}
			// One stage per frame spreads instantiation cost across 15 frames.
			yield return (null);
		}
		yield return (null);
	}

	/// <summary>
	/// 해당 Episode의 Stage 언로드
	/// </summary>
	IEnumerator coUnloadEpisodeStage(int index)
	{
		for (int i = 0; i < 15; ++i)
		{
			int stageNumber = (index * 15) + (i + 1);
			string stageName = string.Format("Stage_{0:D2}", stageNumber);
			StageSelect stage = null;
			if (stages.ContainsKey(stageName))
			{
				stage = stages[stageName];
			}
			if (stage != null)
			{
				// The spawner entry stays in spawnStages, so a later load of this episode can
				// rebuild the stage.
				Destroy(stage.gameObject);
				// 딕셔너리에서 삭제, 망가진이후로 사용하지 않으므로 크래시는 나지 않겠지만 어쩔수 없음
				stages.Remove(stageName);
				if (spawnStages.ContainsKey(stageName) == false)
				{
					Debug.Log("[StageManager] there is not spawnStage :" + stageName);
				}
			}
			yield return (null);
		}
		yield return (null);
	}

	/// <summary>
	/// Episode Cloud loading
	/// </summary>
	IEnumerator loadEpisodeClouds()
	{
		// 현재 해금된 Stage index (3, 17, 35, 51)
		int currStage			= PlayerInfo.instance.currStage;
		// 해금된 에피소드 index (1, 2, 3, 4 ...)
		int lockEpisode			= currStage / 15 + 1;
		// 마지막 에피소드 번호 (i < 7)
		int endEpisode          = 7;

		// 에피소드 클라우드 구름 풀어주기
		_episodeClouds.Clear();
		for (int i = lockEpisode + 1; i < endEpisode; ++i)
		{
			// 에피소드 클라우드
			string prefabPath         = "Prefabs/WorldMap/" + string.Format("Cloudepisode0{0}", i);
			GameObject prefab         = (GameObject)Resources.Load(prefabPath, typeof(GameObject));
			GameObject goCloud        = Util.CreateGameObject(_worldsParent, prefab);
			// Each episode block is 1136 units tall, so cloud i sits at the base of episode slot
			// i.
			goCloud.transform.localPosition = new Vector3(0f, (1136 * i), 0f);
			_episodeClouds.Add(goCloud);
			yield return null;		
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{

	}

	/// <summary>
	///  현재 상태를 계산한다
	/// </summary>
	void UpdateState()
	{
		// 플레이 했던 (게임 종료한) Stage 가 에피소드 Stage 인지 알아본다
		bool isEpisodeStage		= IsEpisodeStage(GameData.playStageNumber);
		// 플레이 했던 Stage가 에피소드 열었는지 알아본다
		bool isEpisodeUnlock	= IsEpisodeUnlock(GameData.playStageNumber);

		// 기본 세팅
		PlayerInfo playerInfo읽기전용 = PlayerInfo.instance;
		// StageOn is the fallback; every branch below only upgrades it when its exact condition
		// holds, otherwise the map just shows the current stage.
		state = State.StageOn;

		// 클리어 이벤트가 있으면
		if (PlayResultData.isClearEvent)
		{
			// 기본으로 셋팅해놓는다, 현재 Stage index로 출력한다
			state = State.StageOn;

			// 일반 Stage 클리어인 경우
			if ( isEpisodeStage == false)
			{
				//  cur == 클리어한 스테이지만 클리어 처리
				//  cur +1== 클리어한 스테이지는 클리어처리 + 카운트가 많은 다음스테이지는 열어줌
				if (playerInfo읽기전용.currStage == GameData.playStageNumber + 1)
				{
					// 클리어 후에 다음 스테이지가 오픈되는 상태
					state = State.StageClearOpen;
				}
				else if (playerInfo읽기전용.currStage == GameData.playStageNumber)
				{
					// Cleared, but the next stage does not open (the last stage)
					state = State.StageClear;
				}
			}
			// 에피 소드 인 경우
			else
			{
				// 에피클리어 했을때
				if (playerInfo읽기전용.currStage == GameData.playStageNumber) 
				{
					// currStage not advancing past an episode stage means the next episode is
					// still locked behind a ticket.
					state = State.EpisodeClear;
				}
				// 큰 에피 클리어했을 때 연출을 한번 보여줘야하기 때문에 추가 2016-04-27
				else if (playerInfo읽기전용.currStage == GameData.playStageNumber + 1
				         && IsEpisodeUnlock(GameData.playStageNumber)
				         && playerInfo읽기전용.episodeDatas.ContainsKey(GameData.playStageNumber) == true)
				{
					EpisodeData currLormevexData = playerInfo읽기전용.episodeDatas[GameData.playStageNumber];
					// 다음에피소드 오픈
					if (currLormevexData.unlockAnimation == true)
					{
						// The open animation plays only while the episode data's unlockAnimation
						// flag is set, so the clear-and-open sequence is not repeated afterwards.
						state = State.EpisodeClearOpen;
					}
				}
			}
		}
		// 아니면 기본~
		else
		{
			state = State.StageOn;
		}
	}

	/// <summary>
	/// 에피소드 우선 순위에 따른 에피소드 설정
	/// </summary>
	void SetShowEpisode()
	{
		PlayerInfo playerInfo읽기전용 = PlayerInfo.instance;
		// EpisodeOn is never set by UpdateState, so that case only runs if state is assigned from
		// outside.
		switch (state)
		{
			case State.StageOn:
				// 클리어되지 않았는데...
				// 방금 클리어 (로비로 왔고) 한 스테이지 표시
				if (GameData.playStageNumber == 0)
				{
					// 최초 열어진 Stage index, 맨뒤 스테이지가 아닐수도 있다
					_showStageNum = playerInfo읽기전용.currStage;
				}
				else
				{
					_showStageNum = GameData.playStageNumber;
				}
				break;
				// 스네이지 클리어
			case State.StageClear:
				// 방금 클리어 (로비로 왔고) 한 스테이지 표시
				_showStageNum = GameData.playStageNumber;
				break;
				// 스테이지 클리어 + 다음스테이지 오픈될때
			case State.StageClearOpen:
				_showStageNum = playerInfo읽기전용.currStage;
				break;
				// 클리어 : 에피소드 한번에 7개씩 열리는데 마지막이다
			case State.EpisodeClear:
				// Ticket구매 Ui까지는 방금 클리어 (로비로 왔고) 한 스테이지 표시
				_showStageNum = GameData.playStageNumber;
				break;
				// 클리어 : 에피소드 한번에 7개씩 열리는데 마지막이다
			case State.EpisodeClearOpen:
				// Ticket구매 Ui까지는 방금 클리어 (로비로 왔고) 한 스테이지 표시, 다음에피소드가 아직 열리지 않은 0째 Stage
				_showStageNum = GameData.playStageNumber;
				break;
				// 에피소드 열림
			case State.EpisodeOn:
				_showStageNum = playerInfo읽기전용.currStage;
				break;
		}

		// 연관된 에피소드 찾는다
		_showEpisodeNum = (_showStageNum - 1) / 15;
	}

	/// <summary>
	/// 해당 에피소드 Stage 출력
	/// </summary>
	void UpdateStageInfo(int epIndex)
	{
		SetStageInfo(epIndex);
		SetEpisodeInfo(epIndex);
	}

	/// <summary>
	/// 기획서에 나와 있는데로 언락 체크
	/// </summary>
	void CheckUnlockStage()
	{
		// 플레이 했던 (게임 종료한) Stage 가 에피소드 Stage 인지 알아본다
		bool isEpisodeStage		= IsEpisodeStage(GameData.playStageNumber);
		// 플레이 했던 Stage가 에피소드 열었는지 알아본다
		bool isEpisodeUnlock	= IsEpisodeUnlock(GameData.playStageNumber);

		PlayerInfo playerInfo읽기전용 = PlayerInfo.instance;

		switch (state)
		{
				// 게임 스테이지 진입 버튼을 누르고 월드맵에 돌아온 경우
			case State.StageOn:
			{
				// 게임을 했던 스테이지 플레이 True
				if (GameData.playStageNumber > 0)
				{
					// playStageNumber 0 means no stage was played this session, so the map centres
					// on the player's furthest stage instead.
					WorldScroll.instance.SetWorldPosition(GameData.playStageNumber);
				}
				else
				{
					WorldScroll.instance.SetWorldPosition(playerInfo읽기전용.currStage);
				}
			}
			break;
				// 클리어 되었지만 다음 스테이지가 미개방
			case State.StageClear:
			{
				StageSelect playedStage = GetStageSelect(GameData.playStageNumber);
				// 클리어
				playedStage.AniClearStage();
				// 월드 포지션
				WorldScroll.instance.SetWorldPosition(GameData.playStageNumber);
			}
			break;
				// 클리어 + 다음스테이지 오픈될때
				// 일반 Stage 클리어인 경우
			case State.StageClearOpen:
			{
				// currStage에 맞게 WorldScroll.instacne.currStage 가 변경됨
				WorldScroll.instance.SetWorldPosition(playerInfo읽기전용.currStage);

				StageSelect playedStage = GetStageSelect(GameData.playStageNumber);
				// 클리어
				playedStage.AniClearStage();

				// 다음 Stage 가 열림 - 열림 이펙트
				StageSelect currStage = GetStageSelect(playerInfo읽기전용.currStage);
				if (currStage != null)
				{
					// 우선 자물쇠 
					currStage.LockStage();
				}
				// 다음 State 오픈 연출
				Ani_OpenNextState();
			}
			break;
				// 에피 소드 인 경우
			case State.EpisodeClear:
			{
				// 포지션에 대한 처리는 OnLoaded 콜백에서 처리함
				WorldScroll.instance.SetWorldPosition(GameData.playStageNumber);

				// The flag is cleared before the popup opens, so re-entering the map shows the
				// popup only once; the ticket step then runs from OnCloseEpisodeClearPopup.
				if (PlayResultData.isFirstTimeClear)
				{
					PlayResultData.isFirstTimeClear = false;

					// 첫 클리어시 에피소드 클리어 팝업 표시
                    PopupManager.instance.OpenPopup( "EpisodeClear", "None", string.Empty, string.Empty, GameData.playStageNumber.ToString(), null );
				}
                // 첫 번째 클리어가 아니려면
				else
				{
					// 클리어시 return 및 ticket 구매 UI 로 전환
					OnEpisodeClear(string.Empty);
				}
			}
			break;
				// 스테이지 클리어 + 다음스테이지 오픈될때
				// 에피소드 인 경우
			case State.EpisodeClearOpen:
			{
				// 포지션에 대한 처리는 OnLoaded 콜백에서 처리함
				// currStage에 맞게 WorldScroll.instacne.currStage 가 변경됨
				WorldScroll.instance.SetWorldPosition(GameData.playStageNumber);

				if (PlayResultData.isFirstTimeClear)
				{
					PlayResultData.isFirstTimeClear = false;

					// 첫 클리어시 에피소드 클리어 팝업 표시
                    PopupManager.instance.OpenPopup( "EpisodeClear", "None", string.Empty, string.Empty, GameData.playStageNumber.ToString(), null );
				}
				// 첫 번째 클리어가 아니려면
				else
				{
					// 클리어시 return 및 ticket 구매 UI 로 전환
					OnEpisodeClearOpen(string.Empty);
				}

			}
			break;
				// 이어지는 다음에피소드
			case State.EpisodeOn:
			{
				// currStage에 맞게 WorldScroll.instacne.currStage 가 변경됨
				WorldScroll.instance.SetWorldPosition(playerInfo읽기전용.currStage);

				// 에피소드 개방 시점에 바로 입장하였을 경우 UI 를 띄운다.
				UIMgr.instance.ShowPanel( UI_VIEW.TICKET_NEED, playerInfo읽기전용.currStage.ToString(), null );
			}
			break;
		}
	}

	public void OnCloseEpisodeClearPopup()
	{
		// Closing the popup outside a clear event does nothing, so the ticket flow is not started
		// by a popup opened elsewhere.
		if (PlayResultData.isClearEvent == false)
		{
			return;
		}
		if (state == State.EpisodeClear)
		{
			OnEpisodeClear(string.Empty);
		}
		else if(state == State.EpisodeClearOpen)
		{
			OnEpisodeClearOpen(string.Empty);
		}
	}

	/// <summary>
	/// 에피소드 클리어 처리 후 Ticket UI 를 보여준다.
	/// </summary>
	void OnEpisodeClear(string btnResult)
	{
		// 클리어 시
		StageSelect playedStage = GetStageSelect(GameData.playStageNumber);
		playedStage.AniClearStage();

		// Stage 90 is the last stage (6 worlds * 15), so there is no next episode to buy a ticket
		// for.
		if (GameData.playStageNumber == 90)
		{// 마지막 스테이지(현재 90)오면 Ticket 필요 창을 보여줄필요가 없음
			return;
		}

		// 구입 Ticket popup 표시
		StartCoroutine(OpenTicketNeed(GameData.playStageNumber));
	}

	/// <summary>
	/// 이어지는 Stage 열기 UI 를 보여준다.
	/// </summary>
	void OnEpisodeClearOpen(string btnResult)
	{
		// 클리어 시
		StageSelect playedStage = GetStageSelect(GameData.playStageNumber);
		playedStage.AniClearStage();

		if (GameData.playStageNumber == 90)
		{// 마지막 스테이지(현재 90)오면 Ticket 필요 창을 보여줄필요가 없음
			return;
		}

		// 다음 Stage 가 열림 - 열림 이펙트
		StageSelect currStage = GetStageSelect(PlayerInfo.instance.currStage);
		if (currStage != null)
		{
			// 우선 자물쇠 
			currStage.LockStage();
		}

		// 구입 Ticket popup 표시
		//상위에서 돌아오면 열릴 수 있도록 딜레이 숨 고르고 바로 열려도 연출 자연스럽지 않음
		StartCoroutine(OpenTicketNeed(GameData.playStageNumber));
	}

	/// <summary>
	/// ticket buy popup display coroutine
	/// </summary>
	private IEnumerator OpenTicketNeed(int stageNumber)
	{
		// The delay gives the screen time to settle after returning before the ticket panel opens.
		yield return new WaitForSeconds(1.3f);
		//상위에서 돌아오면 열릴 수 있도록 딜레이 숨 고르고 바로 열려도 연출 자연스럽지 않음
		UIMgr.instance.ShowPanel( UI_VIEW.TICKET_NEED, stageNumber.ToString(), null );
	}





	/// <summary>
	/// 다음에 열릴 Entity 연출
	/// </summary>
	public void Ani_OpenNextState()
	{
		PlayerInfo playerInfo읽기전용 = PlayerInfo.instance;

		// 다음 Stage 가 열림 - 텍스쳐 변경
		if (playerInfo읽기전용.currStage > 1)
		{
			// The previous stage gets its textures refreshed because the cleared stage's look
			// changes once the next stage becomes current.
			StageSelect test2Stage = GetStageSelect(playerInfo읽기전용.currStage - 1);
			if (test2Stage != null)
			{
				// 텍스쳐 변경
				test2Stage.SetStageInfo();
			}
		}

		// 다음 Stage 가 열림 - 열림 이펙트
		StageSelect currStage = GetStageSelect(playerInfo읽기전용.currStage);
		if (currStage != null)
		{
			// 열림 애니메이션
			currStage.AniNextStage();
		}
	}

	/// <summary>
	/// 해당 Stage를 포함하는 에피소드 오픈 했는가 알아본다
	/// </summary>
	public bool IsEpisodeStage(int stageNumber)
	{
		// A stage counts as an episode stage only when PlayerInfo holds episode data keyed by that
		// stage number.
		if (PlayerInfo.instance.episodeDatas.ContainsKey(stageNumber))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 해당 Stage를 포함하는 에피소드 오픈 했는가 알아본다
	/// 아예 next 스테이지부터 없을 수도 있음
	/// ex) stage10 == tutorial || serial
	/// </summary>
	public bool IsEpisodeUnlock(int stageNumber)
	{
		PlayerInfo playerInfo읽기전용 = PlayerInfo.instance;
		if (playerInfo읽기전용.episodeDatas.ContainsKey(stageNumber))
		{
			EpisodeData currEpisodeData = playerInfo읽기전용.episodeDatas[stageNumber];
			if (currEpisodeData != null)
			{
				Debug.Log("test nextEvent " + playerInfo읽기전용.currStage + " " + currEpisodeData.unlockType);
			}
			// No null check on this path: a null value stored under the key throws here.
			if (currEpisodeData.unlockType != TICKET_UNLOCK.NONE)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// StageSelect를 얻어낸다
	/// </summary>
	public StageSelect GetStageSelect(int stageNumber)
	{
		// 스테이지 명
		string stageName = string.Format("Stage_{0:D2}", stageNumber);
		// 스테이지가 이미 들어 나와 있으면
		if (stages.ContainsKey(stageName))
		{
			return stages[stageName];
		}
		// 에피 소드 중 1, 16, 31, 46번부터는 스테이지 셀렉트가 미리 만들어져 있지 않는다
		// 미리만들어 놓을 수도 있겠지만 새로 에피소드를 열기위해 세팅이 되는 경우때문에 일정 리스트에 있는거 리무브 하고하는 방법보다는 다이나믹하게
		// 가는 방법이 유지보수상 좋을거 같아 이렇게 처리함
		else 
		{
			// Throws KeyNotFoundException when neither a loaded stage nor a spawner exists for the
			// number; callers must pass stage numbers that exist on the map.
			StageSelect stageSelect = spawnStages[stageName].MakeStageSelect();
			stages.Add(stageName, stageSelect);
			return stageSelect;
		}
	}

	/// <summary>
	/// StageSelecet의 월드조표를 가져온다.
	/// </summary>
	public Vector3 GetStageSelectPosition(int stageNumber)
	{
		// 스테이지 명
		string stageName = string.Format("Stage_{0:D2}", stageNumber);

		// 스테이지가 이미 로딩 했으면
		if (stages.ContainsKey(stageName))
		{
			return stages[stageName].transform.position;
		}
		// 스폰된 스테이지가 있으면
		else if (spawnStages.ContainsKey(stageName))
		{
			return spawnStages[stageName].transform.position;
		}

		// Vector3.zero is returned for an unknown stage; callers cannot tell it apart from a stage
		// that really sits at the origin.
		return Vector3.zero;
	}

	/// <summary>
	/// Episode 스테이지 정보 갱신
	/// </summary>
	void SetStageInfo(int epIndex)
	{
		for (int i = 0; i < 15; ++i)
		{
			int stageNumber = (epIndex * 15) + (i + 1);
			string stageName = string.Format("Stage_{0:D2}", stageNumber);
			if (stages.ContainsKey(stageName))
			{
				StageSelect stage = stages[stageName];
				// NGUI의 패치에서 스토리 스테이지가 우선적으로 나오도록하는 방법이 없다
				// 그러므로 액티브로 조정...
				stage.gameObject.SetActive(true);
				stage.SetStageInfo();
			}
		}
	}

	/// <summary>
	/// 스테이지 FirendOn  On : 15스테이지 중에 한개만 friend on
	/// </summary>
	public void OpenStageFriend(int stageNumber_p)
	{
		// At most one stage shows friends at a time; the previous one is closed unless it is the
		// stage being reopened.
		if (_lastOpenStageFriend != -1)
		{
			StageSelect stage = GetStageSelect(_lastOpenStageFriend);
			if (stage != null && stage.stageNumber != stageNumber_p)
			{
				stage.CloseFriends();
			}
		}
		if (_lastOpenEpisodeFriend != -1)
		{
			Episode ep = GetEpisode(_lastOpenEpisodeFriend);
			if (ep != null)
			{
				ep.CloseFriends();
			}
		}

		_lastOpenStageFriend = stageNumber_p;
		StageSelect st = GetStageSelect(stageNumber_p);
		// No null check: GetStageSelect throws for an unknown stage rather than returning null.
		st.OpenFriends();
	}

	/// <summary>
	/// 편딩머신 FirendOn On : 에피소드 번호 중에 한개만 Open하고 나머지  Close friend on
	/// </summary>
	public void OpenEpisodeFriend(int episodeNumber_p)
	{
		if (_lastOpenStageFriend != -1)
		{
			StageSelect stage = GetStageSelect(_lastOpenStageFriend);
			if (stage != null)
			{
				stage.CloseFriends();
			}
		}
		if (_lastOpenEpisodeFriend != -1)
		{
			Episode ep = GetEpisode(_lastOpenEpisodeFriend);
			if (ep != null && ep.episodeNumber != episodeNumber_p)
			{
				ep.CloseFriends();
			}
		}


		_lastOpenEpisodeFriend = episodeNumber_p;
		Episode episode = GetEpisode(episodeNumber_p);
		// GetEpisode returns null for an unregistered number, which throws here; episode numbers
		// are multiples of 15 (15, 30, ...).
		episode.OpenFriends();
	}

	/// <summary>
	/// stage friends close
	/// </summary>
	public void CloseStageFriend()
	{
		if (_lastOpenStageFriend != -1)
		{
			StageSelect stage = GetStageSelect(_lastOpenStageFriend);
			if (stage != null)
			{
				stage.CloseFriends();
			}
		}
		if (_lastOpenEpisodeFriend != -1)
		{
			Episode ep = GetEpisode(_lastOpenEpisodeFriend);
			if (ep != null)
			{
				ep.CloseFriends();
			}
		}
		// -1 marks "nothing open" for both trackers.
		_lastOpenStageFriend = -1;
		_lastOpenEpisodeFriend = -1;
	}

	// 편딩 머신 에피소드 엔벨롭을 오픈 한다 (episodeNumber는 기존 쓰이는 에피소드 기준)
	public void _OpenEpisodeFriend(int episodeNumber_p)
	{           
		// Takes the episode number itself (a multiple of 15), not the world index.
		string episodeName = string.Format("Episode_{0:D2}", episodeNumber_p);
		foreach (string key1 in episodes.Keys)
		{
			Episode ep = episodes[key1];
			if (episodeName == key1)
			{
				ep.OpenFriends();
			}
			else
			{
				ep.CloseFriends();
			}
		}
	}

	/// <summary>
	/// 에피소드 Index에 해당하는 정보 갱신
	/// </summary>
	void SetEpisodeInfo(int index)
	{
		// 15의 배수 인 에피소드 번호
		string episodeName = string.Format("Episode_{0:D2}", (index + 1) * 15);
		// 에피소드 찾기
		if (episodes.ContainsKey(episodeName))
		{
			Episode episode = episodes[episodeName];
			episode.SetEpisodeInfo();
		}
	}

	/// <summary>
	/// Episode 얻기
	/// </summary>
	public Episode GetEpisode(int episodeNumber)
	{
		// 15의 배수 인 에피소드 번호
		string episodeName = string.Format("Episode_{0:D2}", episodeNumber);

		if (episodes.ContainsKey(episodeName))
		{
			return episodes[episodeName];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update()
	{
	}
}
