/*
 * One friend portrait slot on an episode marker. SetInfo looks up the user and picks the own or
 * the other frame. It shows a flag for the local user or a heart button for others, and loads the
 * user's photo. Clicks are forwarded to the onStageOnFriends callback that the owning episode
 * sets. A "SEND_MAIL" broadcast re-checks the heart cooldown so that canSendHeart and the heart
 * sprite stay current.
 */
using UnityEngine;
using System;
using lormevex;

public class StageOnFriend : MonoBehaviour {

    public GameObject imgMyFrame;
    public GameObject imgOtherFrame;

    public UISprite imgSendHeart;
    public UISprite imgFlag;
    public UIButton btnFriend;
    public System.Action<GameObject> onStageOnFriends;
    public PhotoDownLoader photoFace;

    bool isFriendOpen;

    /// <summary>
    /// Read by the owning episode before it opens the send-heart popup for this slot.
    /// </summary>
    public bool canSendHeart;
    private int _leftTick;
    private GameUser gameUser;
    
    void Awake()
    {
        if (imgMyFrame == null || imgOtherFrame == null 
            || imgSendHeart == null || btnFriend ==null || photoFace == null)
        {
            Debug.LogError("StageOnFriend Awake " 
                + gameObject.transform.parent.parent.gameObject.name + " " + gameObject.name);
        }

        // Removing first keeps a single subscription for the click forwarder.
        UIEventListener.Get(btnFriend.gameObject).onClick -= OnClickStageOnFriends;
        UIEventListener.Get(btnFriend.gameObject).onClick += OnClickStageOnFriends;

    }
   
    public void SetInfo(string userId)
    {

        gameUser = GameData.getGameUser(userId);
        // An unknown user leaves the slot's previous frames, heart and photo unchanged.
        if (gameUser == null)
        {
            return;
        }

        imgMyFrame.SetActive(false);
        imgOtherFrame.SetActive(false);
        if (gameUser.userID == GameData.localUser.userID)
        {
            imgMyFrame.SetActive(true);
        }
        else
        {
            imgOtherFrame.SetActive(true);
        }

        imgSendHeart.spriteName = "Btn_HeartNo";
        canSendHeart = false;

        imgSendHeart.gameObject.SetActive(true);
        if (imgFlag != null)
        imgFlag.gameObject.SetActive(false);

        // The local user gets the flag and no heart. Other users start at "no heart" and become
        // sendable only when socialFlag is 1 and the cooldown has run out.
        if (gameUser.userID == GameData.localUser.userID)
        {
            imgSendHeart.gameObject.SetActive(false);
            if (imgFlag != null)
                imgFlag.gameObject.SetActive(true);
        }
        else if (gameUser.socialFlag == 1)
        {
            _leftTick = GameData.GetSendHeartTime(gameUser.userID);
            // A remaining time of 0 or less from GetSendHeartTime means a heart can be sent now.
            if (_leftTick <= 0)
            {
                canSendHeart = true;
                imgSendHeart.spriteName = "Btn_Heart";
            }
        }
        // The photo is reset first, so a user without image_url doesn't keep the previous user's
        // picture. The small variant is requested by appending "/small" to the URL.
        photoFace.init(string.Empty,4f);
        if (string.IsNullOrEmpty(gameUser.image_url) == false)
        {
            photoFace.init(gameUser.image_url + "/small",45);
            photoFace.down(gameUser.image_url + "/small");
        }
    }

    void OnClickStageOnFriends(GameObject go)
    {
        if (onStageOnFriends != null)
        {
            onStageOnFriends(go);
        }
    }

    /// <summary>
    /// Repeats SetInfo's heart rules without touching frames or photo, so a heart sent elsewhere
    /// switches this slot back to "no heart".
    /// </summary>
    void Noti_SendMail()
    {
        if (gameUser == null)
        {
            return;
        }

        imgSendHeart.spriteName = "Btn_HeartNo";
        canSendHeart = false;
        if (gameUser.userID != GameData.localUser.userID && gameUser.socialFlag == 1)
        {
            _leftTick = GameData.GetSendHeartTime(gameUser.userID);
            if (_leftTick <= 0)
            {
                canSendHeart = true;
                imgSendHeart.spriteName = "Btn_Heart";
            }
        }
    }

    // Use this for initialization
    void Start () {
        Messenger.AddListener("SEND_MAIL", Noti_SendMail);

    }

    void OnDestroy()
    {
        Messenger.RemoveListener("SEND_MAIL", Noti_SendMail);
    }

}
