/*
 * Sizes a backdrop sprite and its box collider to 1.5 times the UI manager's screen size whenever
 * the object is enabled, and fades the sprite's alpha over time. OnFade only records start, end
 * and duration; Update advances the fade each frame and, once the duration is reached, stops it
 * and calls UIMgr.instance.OffFade(). OnFade takes alpha on a 0-255 scale.
 */
using UnityEngine;

public class BackScreen : MonoBehaviour
{
    const float defaultAlpha = 200.0f; // 알파값 200

    UISprite imgSprite;
    UIPanel panel;
    BoxCollider collider;

    bool inFade = false;
    float _srcAlpha, _dstAlpha, _fadeTimer, _fadeDuration;

    void Awake()
    {
        imgSprite = gameObject.GetComponentInChildren<UISprite>();
        panel = gameObject.GetComponent<UIPanel>();
        collider = gameObject.GetComponent<BoxCollider>();
    }

    void OnEnable()
    {
        if (imgSprite != null)
        {
            // With a 1280 by 720 screen this gives 1920 by 1080.
            imgSprite.width = (int)(UIMgr.instance.width * 1.5f);
            imgSprite.height = (int)(UIMgr.instance.height * 1.5f);
        }
        if (collider != null)
        {
            var size = Vector3.zero;
            size.x = (int)(UIMgr.instance.width * 1.5f);
            size.y = (int)(UIMgr.instance.height * 1.5f);
            collider.size = size;
        }
    }

    void OnDisable()
    {
    }

    public void OnFade(float srcAlpha, float dstAlpha, float duration)
    {
        // Calling this again mid-fade restarts the timer from srcAlpha.
        inFade = true;
        _srcAlpha = srcAlpha;
        _dstAlpha = dstAlpha;
        _fadeTimer = 0;
        _fadeDuration = duration;
    }

    public void SetDefaultAlpha()
    {
        // panel.alpha runs on a 0-1 scale, so 200 is divided by 255 like the fade path.
        SetAlphaValue(defaultAlpha / 255.0f);
    }

    public void SetAlphaValue(float value)
    {
        if(panel != null)
        {
            panel.alpha = value;
        }
    }

    public void SetDepthOrder(int depth)
    {
        if (panel != null)
        {
            panel.depth = depth;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if(inFade)
        {
            _fadeTimer += Time.deltaTime;
            var color = imgSprite.color;

            // Lerp clamps its factor at 1, so a last frame that overshoots the duration still
            // lands on dstAlpha; from 0 to 200, halfway gives 100, stored as about 0.39.
            var alpha = Mathf.Lerp(_srcAlpha, _dstAlpha, _fadeTimer / _fadeDuration);
            color.a = alpha / 255.0f;
            imgSprite.color = color;            

            if (_fadeTimer >= _fadeDuration)
            {
                _fadeTimer = 0;
                inFade = false;
                UIMgr.instance.OffFade();
            }
        }
    }
}
