using UnityEngine;

/// <summary>
/// Counts the number of the label on its object from one value to another over a given time.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class RollingNumber : MonoBehaviour
{
	UILabel lblNumber;

	float _from;
	float _to;
	float _duration;
	float _time;
	bool _isRolling;

	public void StartRollingNumber(float from, float to, float duration)
	{
		_from = from;
		_to = to;
		_duration = duration;
		_time = 0f;
		_isRolling = true;
		lblNumber = GetComponent<UILabel>();
		lblNumber.text = ((int)System.Math.Round(from)).ToString();
	}

	void Update()
	{
		if (!_isRolling)
			return;

		_time += Time.deltaTime;
		float rate = _duration > 0f ? Mathf.Clamp01(_time / _duration) : 1f;
		lblNumber.text = ((int)System.Math.Round(Mathf.Lerp(_from, _to, rate))).ToString();
		if (rate >= 1f)
			_isRolling = false;
	}
}
