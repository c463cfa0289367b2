/*
 * A floating score number built from up to five digit sprites. ShowNumber caps the value at 99999,
 * writes the digits from the lowest into imgNumber[0] upward, hides the unused sprites, centres
 * the used ones around slot 2's saved position and starts playback. FixedUpdate then moves the
 * object up each step and fades the digits over the last 30% of the duration. At the end it
 * restores alpha and hands itself back to GameMgr.
 */
using UnityEngine;

public class UIIngScore : MonoBehaviour 
{
	const string imgNameFormat = "Text_PointNum{0}";
	const float width = 22.0f;

	public tk2dSprite[]	imgNumber;

	// member
	Transform	_myTrans;
	Vector3		_localPos;
	
	int		_digit;
	float	_duration;
	float	_dissapearTime;
	float	_posY;
	float	_dy;
	float	_timer;

	GameMgr	_gm;
	bool	_isPlay;
	
	Color[]	_color = new Color[5];
	float	_alpha = 1.0f;
	/// <summary>
	/// Positions of the five sprites as placed in the scene, saved in Awake so each call can
	/// rebuild the layout from them.
	/// </summary>
	Vector3[]	_imgLocalPos = new Vector3[5];

	void Awake()
	{
		_gm = GameMgr.instance;
		_myTrans = transform;

		for (int i=0; i<5; i++)
		{
			_imgLocalPos[i] = imgNumber[i].transform.localPosition;
		}
	}

	public void ShowNumber(int number, Vector3 localPos, float duration)
	{
		if (number > 99999)
		{
			number = 99999;
		}

		_digit = 0;

		// A number of 0 never enters the loop, so _digit stays 0 and all five sprites are hidden.
		while (number != 0)
		{
			imgNumber[_digit].gameObject.SetActive(true);

			// Digits go lowest first, so 123 puts 3 in sprite 0, 2 in sprite 1 and 1 in sprite 2.
			int _n = number % 10;
			imgNumber[_digit].SetSprite(string.Format(imgNameFormat, _n));

			_color[_digit] = imgNumber[_digit].color;

			number /= 10;
			_digit  += 1;
		}

		for (int i=(_digit); i<5; i++)
		{
			imgNumber[i].gameObject.SetActive(false);
		}

		// Odd counts reuse saved slots centred on slot 2. Even counts offset by half a width: two
		// digits sit at centre+11 and centre−11. Five digits return to the saved positions.
		switch (_digit)
		{
			case 1:
			{
				imgNumber[0].transform.localPosition = _imgLocalPos[2];
				break;
			}
			case 2:
			{
				Vector3 _setPos = _imgLocalPos[2];
				_setPos.x += width/2.0f;

				imgNumber[0].transform.localPosition = _setPos;

				_setPos.x -= width;
				imgNumber[1].transform.localPosition = _setPos;
				break;
			}
			case 3:
			{
				imgNumber[0].transform.localPosition = _imgLocalPos[1];
				imgNumber[1].transform.localPosition = _imgLocalPos[2];
				imgNumber[2].transform.localPosition = _imgLocalPos[3];
				break;
			}
			case 4:
			{
				Vector3 _setPos = _imgLocalPos[2];
				_setPos.x += width*1.5f;

				imgNumber[0].transform.localPosition = _setPos;

				_setPos.x -= width;
				imgNumber[1].transform.localPosition = _setPos;

				_setPos.x -= width;
				imgNumber[2].transform.localPosition = _setPos;

				_setPos.x -= width;
				imgNumber[3].transform.localPosition = _setPos;
				break;
			}
			case 5:
			{
				for (int i=0; i<5; i++)
				{
					imgNumber[i].transform.localPosition = _imgLocalPos[i];
				}
				break;
			}
		}

		if (_myTrans == null)
		{
			_myTrans = transform;
		} 

		_myTrans.localPosition = localPos;

		_localPos	= localPos;
		_posY		= localPos.y;
		// The step is sized so the total rise is 22.8 units over the duration: with duration 1.0
		// and a fixedDeltaTime of 0.02, each step adds 0.456.
		_dy			= 22.800001f/(duration);
		_dy			= _dy*Time.fixedDeltaTime;

		_duration	= duration;
		_dissapearTime = _duration*0.7f;

		_alpha		= 1.0f;
		_timer = 0.0f;

		_isPlay		= true;
	}

	void FixedUpdate()
	{
		if (_isPlay)
		{
			_timer += Time.fixedDeltaTime;
			_posY  += _dy;

			_localPos.y = _posY;
			_myTrans.localPosition = _localPos;
			if (_timer > _dissapearTime)
			{
				// With duration 1.0, fading starts at 0.7, and at a timer of 0.85 alpha is 0.5.
				_alpha = Mathf.Lerp(1.0f, 0.0f, (_timer - _dissapearTime)/(_duration - _dissapearTime));
				for (int i=0; i<_digit; i++)
				{
					_color[i].a = _alpha;
					imgNumber[i].color = _color[i];
				}
			}

			if (_timer > _duration)
			{
				// restore
				for (int i=0; i<_digit; i++)
				{
					_color[i].a = 1.0f;	
					imgNumber[i].color = _color[i];
				}

				// callback
				_gm.RemoveScoreObject(this);

				_isPlay = false;
			}
		}
	}
}
