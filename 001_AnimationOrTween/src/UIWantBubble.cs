/*
 * Shows a bubble that asks for a block color, follows a transform and drains a turn gauge.
 * ShowBubble sets the tracked point and scales the bubble in from near zero over 0.5 s. Within the
 * same call, SetBlock plays a sound and swaps the question mark for the block sprite. SetGuage
 * drains the mask as turns pass. HideBubble empties the mask and scales the bubble out before
 * deactivating it.
 */
using System.Collections;
using UnityEngine;

public class UIWantBubble : MonoBehaviour 
{
    private UISprite _imgBlock;
    private UISprite _imgQ;
    private UISprite _imgBubbleMask;
    private UISprite _imgBubbleBg;

    private BLOCK_COLOR _blockColor;
    public  Transform bbPoint;

    private CharacterMgr _charaMgr;

    private Vector3 _initSclae      = new Vector3(0.0001f, 0.0001f, 0.0001f);
    private Vector3 _normalScale    = new Vector3(1.0f, 1.0f, 1.0f);

    void Awake()
    {
        // Children are looked up by name, so the object must contain imgBlock, imgQ, imgBubbleBG
        // and imgBubbleMask.
        _imgBlock                   = transform.FindChild("imgBlock").GetComponent<UISprite>();
        _imgQ                       = transform.FindChild("imgQ").GetComponent<UISprite>();
        _imgBubbleBg                = transform.FindChild("imgBubbleBG").GetComponent<UISprite>();
        _imgBubbleMask              = transform.FindChild("imgBubbleMask").GetComponent<UISprite>();
    }

    void Start()
    {
        _charaMgr = GameMgr.instance.charaMgr;
    }

    public void ShowBubble(Transform bubblePoint, BLOCK_COLOR color)
    {
        bbPoint                         = bubblePoint;
        gameObject.SetActive(true);
        _imgBubbleMask.fillAmount       = 1f;
        
        _blockColor = color;

        _imgQ.gameObject.SetActive(true);
        _imgBlock.gameObject.SetActive(false);

        transform.localScale            = _initSclae;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", _normalScale, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
        SetBlock();

        _imgBubbleMask.fillAmount       = 1f;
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
        _imgBubbleMask.fillAmount       = 0f;
        
        iTween.ScaleTo(gameObject, iTween.Hash("scale", _initSclae, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }


    private void SetBlock()
    {
        SoundManager.instance.Play( Sound.popup_quest );

        _imgQ.gameObject.SetActive(false);
        _imgBlock.gameObject.SetActive(true);
        // Sprite names count from 1 using the color value: color 0 gives "block_01S" and color 2
        // gives "block_03S".
        _imgBlock.spriteName = string.Format("block_0{0}S", (int)_blockColor + 1);
        _imgBlock.MakePixelPerfect();
    }

    void Update()
    {
        if (bbPoint != null)
        {
            Vector3 pos                 = bbPoint.position;
            Vector3 tk2dPos             = CameraMgr.instance.ConvertMainToTk2dPos(pos);
            // Follows the point every frame while bbPoint is set, converting main-camera world
            // space to tk2d camera coordinates.
            transform.position = tk2dPos;
        }
    }

	public void SetGuage (int currentTurn)
	{
		// Dividing by 4f keeps the fraction: turn 0 fills 1, turn 1 gives 0.75 and turn 4 gives 0.
		float fillAmount = 1f - (currentTurn / 4f);
		_imgBubbleMask.fillAmount = fillAmount;
	}

    void LateUpdate()
    {


    }
}
