/*
 * Shows a random character line in a speech bubble after a random wait, then hides it when its
 * animation ends. ShowBubble activates the object in a waiting state at one of three positions.
 * Update counts up to the delay, fills the text and plays the animation. HideBubble deactivates
 * everything. Both ShowBubble and HideBubble do nothing during a tutorial stage, and they mirror
 * the state into CharacterMgr.showSpeechBubble.
 */
using UnityEngine;

public class UISpeechBubble : MonoBehaviour
{
    public UISprite imgBubble;
    public UILabel lblSpeech;

    private float delayTime = 2f;
    private float _timer;
    private bool _isWaitBubble;
    private bool _isShowBubble;
    private Animation speechAnimation;

    /// <summary>
    /// Three candidate spots at the same height, at x -190, 0 and 190; ShowBubble picks one at
    /// random.
    /// </summary>
    private Vector3[] bubbleLocalPos = new Vector3[] { new Vector3 (-190f, 450f, 0f), new Vector3 (0f, 450f, 0f), new Vector3 (190f, 450f, 0f) };


    private CharacterMgr _characterMgr;

    void Awake()
    {
        speechAnimation             = transform.FindChild("goBubble").animation;
    }

    public void ShowBubble()
    {
        // 튜토리얼이면 말풍선을 보여주지 안도록 한다.
        if(TutorialMgr.instance.IsTutorialStage())
            return ;

        if (_characterMgr == null)
        {
            _characterMgr = GameMgr.instance.charaMgr;
        }
        
        _timer = 0f;
        // The int overload excludes its upper bound, so the index is 0, 1 or 2; the float overload
        // below gives a delay of 3 to 8 seconds.
        int randomIndex = UnityEngine.Random.Range (0, 3);
        transform.localPosition = bubbleLocalPos [randomIndex];
        delayTime = UnityEngine.Random.Range (3.0f, 8.0f);
        gameObject.SetActive(true);
        _isWaitBubble               = true;
        _isShowBubble               = false;
        // The object is active so Update runs, but the bubble and text stay hidden until the delay
        // passes.
        imgBubble.gameObject.SetActive(false);
        lblSpeech.gameObject.SetActive(false);

        _characterMgr.showSpeechBubble = true;
    }

    public void HideBubble()
    {
        if(TutorialMgr.instance.IsTutorialStage())
            return ;

        if (_characterMgr == null)
        {
            _characterMgr = GameMgr.instance.charaMgr;
        }
        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }    
        _timer                  = 0f;
        _isWaitBubble           = false;
        _isShowBubble           = false;

        _characterMgr.showSpeechBubble = false;
    }

    public void SetText(string text)
    {
        // Null or empty text is ignored, and the previous text stays.
        if (string.IsNullOrEmpty(text) == false)
        {
            lblSpeech.text = text.ToString();
        }
    }


    void Start()
    {
    }

    void Update()
    {
        if (_isWaitBubble)
        {
            _timer += Time.deltaTime;
            if (_timer >= delayTime)
            {
                _timer                  = 0f;
                _isShowBubble           = true;
                _isWaitBubble           = false;
                imgBubble.gameObject.SetActive(true);
                lblSpeech.gameObject.SetActive(true);

                // The int Random.Range gives a Character text index from 53 to 60 inclusive.
                int index               = UnityEngine.Random.Range(53, 61);
                string str              = TextDatas.GetText(TEXT_CATEGORY.Character, index);
                SetText(str);
 
                speechAnimation.Play();
            }
        }
        else if (_isShowBubble)
        {
            // When the animation stops the bubble hides itself; deactivating the object stops
            // Update until the next ShowBubble.
            if (speechAnimation.isPlaying == false)
            {
                HideBubble();
            }
        }
    }
}
