/*
 * Drives one episode marker on the stage-select map. Enabling the object reads the episode number
 * from its name, looks up the player's episode data and shows either the open or the lock icon. It
 * also fills up to three friend portrait slots. Clicks on the marker open the ticket panel or the
 * clear-all popup. Clicks on a friend slot either open the friend panel or offer to send a heart.
 * An "EpisodeOpen" broadcast, subscribed in Start and removed in OnDestroy, reruns the setup and
 * can schedule the next-stage animation.
 */
using UnityEngine;
using lormevex;

public class Episode : MonoBehaviour {

    /// <summary>
    /// Picks which of the four open and close clips OpenFriends and CloseFriends play on the friend
    /// panel.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Derived from the object name, first in OnEnable and again in SetEpisodeInfo. It is compared
    /// with PlayerInfo.currStage to decide between open, locked and clickable.
    /// </summary>
    public int episodeNumber;

    /// <summary>
    /// Null until PlayerInfo holds an entry for this number. While null, the lock icon shows, the
    /// friend panel stays hidden and friend clicks do nothing.
    /// </summary>
    EpisodeData episodeData;

    public UIButton btnEpisode;
    public UISprite imgOpen;
    public UISprite imgLock;
    public StageSelect nextStage;
    public Direction direction = Direction.Right;
    /// <summary>
    /// Slot i shows episodeData.friends[i]; only the first three friends can appear.
    /// </summary>
    public StageOnFriend[] onFriends = new StageOnFriend[3];

    GameObject pnlStageOnFriends;
    tk2dUIItem item;
    /// <summary>
    /// True after the open clip was played, so repeated OpenFriends or CloseFriends calls don't
    /// replay the same clip.
    /// </summary>
    bool isFriendOpen;

    // Use this for initialization
    void Awake()
    {
        // The friend panel is looked up by child name, so the prefab needs a child called
        // pnlStageOnFriends.
        pnlStageOnFriends = transform.FindChild("pnlStageOnFriends").gameObject;

        // Missing references are only logged; Awake carries on.
        if (btnEpisode == null || imgOpen == null || imgLock == null || pnlStageOnFriends == null)
        {
            Debug.LogError("Episode Awake " + gameObject.name);
        }

        // Removing before adding leaves exactly one ClickAction subscription even if the same
        // button is wired again.
        UIEventListener.Get(btnEpisode.gameObject).onClick -= ClickAction;
        UIEventListener.Get(btnEpisode.gameObject).onClick += ClickAction;

        // Every friend slot forwards its clicks here, and the handler recovers the slot from the
        // clicked object's name.
        for (int i = 0; i < onFriends.Length; i++)
        {
            onFriends[i].onStageOnFriends = OnClickStageOnFriends;
        }

    }

    // Use this for initialization
    void Start()
	{
        Messenger.AddListener("EpisodeOpen", OpenEpisode);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("EpisodeOpen", OpenEpisode);
    }

    /// <summary>
    /// The episode number is the second '_'-separated part of the object name, so for example
    /// "X_07" gives 7. A name without '_' or with a non-numeric part throws.
    /// </summary>
    public void SetEpisodeInfo()
    {
        // 스테이지 넘버 
        string name = gameObject.name;
        string[] nameDevide = name.Split('_');
        episodeNumber = int.Parse(nameDevide[1]);

        // When no entry exists, episodeData keeps its previous value, which is null on the first
        // call.
        if (PlayerInfo.instance.episodeDatas.ContainsKey(episodeNumber))
        {
            episodeData = PlayerInfo.instance.episodeDatas[episodeNumber];
        }


        // 현재 진행중인 스테이지
        // 잠깔 (어드밴스 해금 가능)
        imgOpen.gameObject.SetActive(false);
        imgLock.gameObject.SetActive(false);
        // Episodes below currStage are always open. The others are open unless their data says
        // Lock, and locked when there is no data. With currStage 5, episode 3 shows open, while
        // episode 7 shows lock if it has no data.
        if (episodeNumber < PlayerInfo.instance.currStage)
        {
            imgOpen.gameObject.SetActive(true);
        }
        else if (episodeData != null)
        {
            if (episodeData.unlockType != UnlockType.Lock)
            {
                imgOpen.gameObject.SetActive(true);
            }
            else
            {
                imgLock.gameObject.SetActive(true);
            }
        }
        else
        {
            imgLock.gameObject.SetActive(true);
        }


        SetStageOnFriends();
    }

	/// <summary>
	/// Marker clicks are ignored unless stage select is the top view and no world-map event is
	/// running.
	/// </summary>
	private void ClickAction(GameObject go) {
        if (!UIMgr.instance.IsTopView(UI_VIEW.STAGE_SELECT))
            return;

        if ( PlayResultData.IsWorldMapEvent() ) {
			return;
		}

	    // Only the current stage or a later one reacts. With currStage 5, episode 4 returns here
	    // and episode 5 goes on.
	    if (PlayerInfo.instance.currStage > episodeNumber) {
			return;
		}

        // Episode 90 shows the clear-all popup only once stage 90 is cleared. Every other episode
        // opens the ticket panel with its number as a string.
        if (episodeNumber == 90) {            
            if (PlayerInfo.instance.IsClearStage(90)) {
                UIMgr.instance.ShowPanel(UI_VIEW.POPUP_EPISODE_CLEAR_ALL);
            } else {
                return;
            }
        } else {
            UIMgr.instance.ShowPanel(UI_VIEW.TICKET_NEED, episodeNumber.ToString());
        }
    }
    
	void OnEnable () {
        string name = gameObject.name;
        // Takes the two characters starting at index 8 of the name. SetEpisodeInfo then re-derives
        // the number from the '_' split and overwrites this value.
        episodeNumber = int.Parse(name.Substring(8, 2));

        SetEpisodeInfo();

    }

    void OnDisable()
    {

    }

    /// <summary>
    /// True only when episode data exists, is not locked and has unlockAnimation set.
    /// </summary>
    bool CheckEpisode()
    {
        PlayerInfo playerInfo = PlayerInfo.instance;
        if (episodeData != null)
        {
            Debug.Log("test CheckEpisode " + episodeNumber + " " + episodeData.unlockType);

            if (episodeData.unlockType == UnlockType.Lock)
            {
                return false;
            }
            else if (!episodeData.unlockAnimation)
            {
                return false;
            }
            else
            {
                // 한번 다녀왔다
                return true;
            }
        }
        return false;
    }

    void OpenEpisode()
    {
        if (CheckEpisode())
        {
            SetEpisodeInfo();

                // Only the episode just before the current stage schedules the next-stage
                // animation; with currStage 6 that is episode 5.
                if (PlayerInfo.instance.currStage == episodeNumber + 1)
                {
                    PlayerInfo.instance.currStage = episodeNumber + 1;
                    // Invoke finds the method by its string name one second later, so renaming
                    // _OpenNextStage stops the call without a compile error.
                    Invoke("_OpenNextStage", 1);
                }
        }
    }

    void _OpenNextStage()
    {
        StageManager.instacne.Ani_OpenNextState();
    }

    public void OpenFriends()
    {
        if (isFriendOpen)
            return;

        // The panel only animates with two or more friends; a single friend is handled directly in
        // OnClickStageOnFriends.
        if (episodeData == null || episodeData.friends.Count <= 1)
        {
            return;
        }

        if (direction == Direction.Right)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_right");
        }
        else if (direction == Direction.Left)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_left");
        }
        else if (direction == Direction.Up)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_up");
        }
        else if (direction == Direction.Down)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_open_down");
        }

        isFriendOpen = true;
    }

    public void CloseFriends()
    {
        if (!isFriendOpen)
            return;

        // The same friend-count rule as OpenFriends, so an episode that never opened is never
        // closed.
        if (episodeData == null || episodeData.friends.Count <= 1)
        {
            return;
        }

        if (direction == Direction.Right)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_right");
        }
        else if (direction == Direction.Left)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_left");
        }
        else if (direction == Direction.Up)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_up");
        }
        else if (direction == Direction.Down)
        {
            pnlStageOnFriends.animation.Play("ani_stage_on_friends_close_down");
        }

        isFriendOpen = false;
    }

    // 하트 보내기
    public void OnClickStageOnFriends(GameObject go)
    {
        if (pnlStageOnFriends == null)
        {
            return;
        }

        if (episodeData == null)
        {
            return;
        }

        string nameString = go.name;
        // The slot number is the two characters at index 7 of the clicked name and is 1-based.
        // "02" gives idx 2, which selects friends[1] and onFriends[1].
        int idx = int.Parse(nameString.Substring(7, 2));
        // A slot number above the friend count is ignored.
        if (episodeData.friends.Count < idx)
        {
            return;
        }



        // The send-heart popup takes "userId|" followed by TextDatas.episode as its parameter.
        string param = TextDatas.episode;

        // With one friend the heart popup opens at once for that friend, with no panel.
        if (episodeData.friends.Count == 1)
        {
            StageManager.instacne.CloseStageFriend();
            param = episodeData.friends[0] + "|" + param;

            UIMgr.instance.ShowPanel(UI_VIEW.POPUP_SEND_HEART, param);
            Debug.Log("OnClickStageOnFriends_01 UI_VIEW.POPUP_SEND_HEART " + episodeData.friends[0]);
        }
        else
        {
            // With several friends, the first click asks StageManager to open this episode's
            // friends. Once open, a slot click offers a heart only for another user whose slot
            // allows sending.
            if (isFriendOpen)
            {
                string openFriend = episodeData.friends[idx - 1];
                if (openFriend != GameData.localUser.userID)
                {
                    if (onFriends[idx - 1].canSendHeart)
                    {
                        param = openFriend + "|" + param;
                        UIMgr.instance.ShowPanel(UI_VIEW.POPUP_SEND_HEART, param);
                        Debug.Log("OnClickStageOnFriends_01 send heart " + openFriend);
                    }
                    else
                    {
                        Debug.Log("OnClickStageOnFriends_01 not send heart 1 " + openFriend);
                    }
                }
                else
                {
                    Debug.Log("OnClickStageOnFriends_01 not send heart 2 " + openFriend);
                }
            }
            else
            {
                StageManager.instacne.OpenEpisodeFriend(episodeNumber);
            }
        }
    }

    /// <summary>
    /// The panel starts hidden and is shown only when friends exist. If any listed friend has no
    /// GameUser, the panel is hidden again and the remaining slots are left as they were.
    /// </summary>
    void SetStageOnFriends()
    {
        if(pnlStageOnFriends == null)
            return;

        pnlStageOnFriends.gameObject.SetActive(false);

        if (Config.CONFIG_IS_ONE_STAGE)
        {
            if (episodeData != null && episodeData.friends.Count > 0)
            {
                pnlStageOnFriends.gameObject.SetActive(true);
            }

            int friendCount = episodeData != null ? episodeData.friends.Count : 0;
            // Slots past friendCount are not cleared and keep whatever SetInfo showed earlier.
            for (int i = 0; i < 3; ++i)
            {
                if (i < friendCount)
                {
                    string userId = episodeData.friends[i];
                    GameUser gameUser = GameData.getGameUser(userId);
                    if (gameUser == null)
                    {
                        pnlStageOnFriends.gameObject.SetActive(false);
                        return;
                    }

                    onFriends[i].SetInfo(gameUser.userID);
                    
                }
            }

        }
        else
        {
            if (episodeData != null && episodeData.friends.Count > 0)
            {
                pnlStageOnFriends.gameObject.SetActive(true);
            }

            int friendCount = episodeData != null ? episodeData.friends.Count : 0;
            for (int i = 0; i < 3; ++i)
            {
                if (i < friendCount)
                {
                    string userId = episodeData.friends[i];
                    GameUser gameUser = GameData.getGameUser(userId);
                    if (gameUser == null)
                    {
                        pnlStageOnFriends.gameObject.SetActive(false);
                        return;
                    }

                    onFriends[i].SetInfo(gameUser.userID);

                }
            }
        }


    }
}
