/*
 * Pops a bubble in over a world point during fever mode, then tracks that point and fills its mask
 * from the fever gauge each frame. ShowBubble sets the tracked point and scales the bubble in.
 * HideBubble clears the fill and scales the bubble out before deactivating it.
 */
using System.Collections;
using UnityEngine;

public class UIFeverBubble : MonoBehaviour 
{
    public UISprite imgMask;
    private Transform bbPoint;

    private Vector3 _initSclae      = new Vector3(0.0001f, 0.0001f, 0.0001f);
    private Vector3 _normalScale    = new Vector3(1.0f, 1.0f, 1.0f);

    void Awake()
    {
        imgMask             = transform.FindChild("imgMask").GetComponent<UISprite>();
    }

    public void ShowBubble(Transform bubblePoint)
    {
        bbPoint                         = bubblePoint;
        gameObject.SetActive(true);
        // Starts from a near-zero scale so the 0.5 s easeOutBack tween grows the bubble to full
        // size.
        transform.localScale            = _initSclae;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", _normalScale, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
    }

    public void HideBubble()
    {
        // StartCoroutine cannot run on an inactive object, so hiding an already hidden bubble does
        // nothing.
        if (gameObject.activeSelf == true)
        {
            StartCoroutine(HideAction());
        }
    }

    private IEnumerator HideAction()
    {
        imgMask.fillAmount              = 0f;
        
        iTween.ScaleTo(gameObject, iTween.Hash("scale", _initSclae, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        // Waits out the 0.5 s shrink tween before deactivating, so the scale-out is visible.
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }

    
    void Update()
    {
        if (GameMgr.instance.charaMgr.IsFeverMode && bbPoint != null)
        {

            Vector3 pos                 = bbPoint.position;
            // bbPoint is in main-camera world space and is converted to tk2d camera coordinates
            // before the bubble is placed.
            Vector3 tk2dPos             = CameraMgr.instance.ConvertMainToTk2dPos(pos);
            transform.position = tk2dPos;

            float guage                 = GameMgr.instance.charaMgr.GetFeaverGuage();
            imgMask.fillAmount          = guage;
        }
    }
}
