using UnityEngine;

/// <summary>
/// Scroll view of the gacha carousel, fed by BoxDragScrollView. The panel (this object) follows a
/// sideways drag, settles on the nearest item of its BoxGrid when released (or steps one item per
/// wheel turn), and reports the item it settles on when that changes.
/// </summary>
public class BoxScrollView : MonoBehaviour
{
	public Callback<int> OnCurrentItemIndexChanged;

	private BoxGrid _grid;
	private float _startX;
	private float _lastX;
	private bool _pressed;
	private int _currentIndex;

	void Awake()
	{
		_startX = transform.localPosition.x;
	}

	private BoxGrid grid
	{
		get {
			if (_grid == null) {
				_grid = GetComponentInChildren<BoxGrid>();
			}

			return _grid;
		}
	}

	public void Press(bool pressed)
	{
		_pressed = pressed;
		_lastX = Util.ConvertScreenToNGUIPos(Input.mousePosition).x;
		if (!pressed)
		{
			MoveTo((int)System.Math.Round((_startX - transform.localPosition.x) / grid.cellWidth));
		}
	}

	public void Drag()
	{
		if (!_pressed)
			return;

		float x = Util.ConvertScreenToNGUIPos(Input.mousePosition).x;
		SetX(transform.localPosition.x + x - _lastX);
		_lastX = x;
	}

	public void Scroll(float delta)
	{
		MoveTo(_currentIndex + (delta > 0f ? -1 : 1));
	}

	public void ResetPosition()
	{
		_currentIndex = 0;
		SetX(_startX);
	}

	void MoveTo(int index)
	{
		int count = grid.dataList == null ? 0 : grid.dataList.Count;
		index = System.Math.Clamp(index, 0, System.Math.Max(0, count - 1));
		SetX(_startX - index * grid.cellWidth);
		if (index != _currentIndex)
		{
			_currentIndex = index;
			if (OnCurrentItemIndexChanged != null)
				OnCurrentItemIndexChanged(index);
		}
	}

	void SetX(float x)
	{
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}
}
