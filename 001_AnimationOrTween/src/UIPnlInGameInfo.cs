/*
 * Shows an in-game notice; callers start its animation with PlayAnimation and then poll
 * IsEndAnimation until it finishes. Only the move-count notice is wired: SetMoveCount swaps its
 * digit sprite, and type selects which child plays.
 */
using UnityEngine;

public class UIPnlInGameInfo : UIPnlView
{
    public GAME_INFO_TYPE type;
    public UnityEngine.GameObject goNotiMove;
    public UISprite imgMoveCount;

    public UnityEngine.GameObject targetObj;
    public UnityEngine.Animation currentAnimation;

    protected override void Awake()
    {
        base.Awake();
        goNotiMove = transform.FindChild("goNotiMove").gameObject;
        imgMoveCount = goNotiMove.transform.FindChild("imgMoveCount").GetComponent<UISprite>();
    }

    public override void Show(string dataStr, System.Collections.Generic.Dictionary<string, string> options)
    {
        base.Show(dataStr, options);

        gameObject.SetActive(true);
        InitValues();
    }

    public override void Hide()
    {
        base.Hide();
        
        gameObject.SetActive(false);
    }

    void InitValues()
    {
    }

    public void SetMoveCount(int moveCount)
    {
        // A count of 3 gives "img_move_count_03", while 12 gives "img_move_count_012".
        imgMoveCount.spriteName = string.Format("img_move_count_0{0}", moveCount);
    }

    public void PlayAnimation()
    {
        targetObj = null;
        currentAnimation = null;

        // Types without a case leave currentAnimation null, so IsEndAnimation reports true at
        // once.
        switch(type)
        {
        case GAME_INFO_TYPE.NOTIECE_MOVE_COUNT :        goNotiMove.SetActive(true);         targetObj = goNotiMove;         break;
        }

        if (targetObj != null)
        {
            currentAnimation = targetObj.GetComponent<Animation>();
            currentAnimation.Play();
        }
    }

    public bool IsEndAnimation()
    {
        if (currentAnimation == null)
            return true;

        return !currentAnimation.isPlaying;
    }
}
