/*
 * Draws a curved score gauge with three star markers placed by angle along its arc.
 * InitStarSetting must run first: it sets the score ceiling, rotates the stars and clears the
 * achieved flags. SetScore then maps a score onto the gauge's usable fill range, and the
 * "AchieveScore" message plays each star's animation at most once per setup.
 */
using UnityEngine;

public class UIStarBar : MonoBehaviour {
	public Transform goStar_01;
	public Transform goStar_02;
	public Transform goStar_03;
	public UISprite imgGuage;

	private int _maxScore = 0;
	private float _maxAngle = 280.0f;
	private float _minAngle = 147.0f;
	private float _minFillAmount = 0.4f;
	private float _maxFillAmount = 0.81f;

	private bool[] achieveStars = new bool[3];

	void Awake() {
		if(imgGuage == null)
			imgGuage = transform.FindChild("imgGuage").GetComponent<UISprite>();

		Transform goStarCenter = transform.FindChild("goStarCenter");

		if(goStar_01 == null)
			goStar_01 = goStarCenter.transform.FindChild("goStar_01");
		if(goStar_02 == null)
			goStar_02 = goStarCenter.transform.FindChild("goStar_02");
		if(goStar_03 == null)
			goStar_03 = goStarCenter.transform.FindChild("goStar_03");
	}

	// Use this for initialization
	void Start () {
		Messenger.AddListener<int>("AchieveScore", onAchieveScore);
	}

	public void InitStarSetting(int starScore1, int starScore2, int starScore3) {
		// The ceiling is 110% of the third star's score, e.g. 300 gives 330, so SetScore(165)
		// fills half the range: 0.4 + 0.5 * 0.41 = 0.605.
		_maxScore = (int)(starScore3 * 1.1f);
		float totalAngle = _maxAngle - _minAngle;
		// Angle grows with the score ratio: with star scores 100 and 300, 133 degrees * 0.333 =
		// 44.3, so the first star sits at 191.3.
		float rate = starScore1 / (float)starScore3;
		float rad = totalAngle*rate;
		goStar_01.localEulerAngles = new Vector3(0f, 0f, _minAngle + rad);

		rate = starScore2 / (float)starScore3;
		rad = totalAngle*rate;
		goStar_02.localEulerAngles = new Vector3(0f, 0f, _minAngle + rad);

		goStar_03.localEulerAngles = new Vector3(0f, 0f, _maxAngle);

		for(int i=0; i<achieveStars.Length; i++) {
			achieveStars[i] = false;
		}
	}

	public void SetScore(int score) {
		float fillAmount = Mathf.Min((score/(float)_maxScore), 1.0f);
		SetGuage(fillAmount);
	}

	/// <summary>
	/// Expects 0 to 1 and maps it linearly into the 0.4 to 0.81 part of the sprite fill.
	/// </summary>
	public void SetGuage(float fillAmount) {
		float guageFillAmount = _maxFillAmount - _minFillAmount;
		float addFillAmount = fillAmount * guageFillAmount;
		imgGuage.fillAmount = _minFillAmount + addFillAmount;
	}

	void onAchieveScore(int starNum) {
		if(starNum == 1 && !achieveStars[0]) {
			achieveStars[0] = true;
			goStar_01.animation.Play();
		} else if(starNum == 2 && !achieveStars[1]) {
			achieveStars[1] = true;
			goStar_02.animation.Play();
		} else if(starNum == 3 && !achieveStars[2]) {
			achieveStars[2] = true;
			goStar_03.animation.Play();
		}
	}
}
