/*
 * Recycles a small, fixed set of NGUI list item widgets over a longer data list inside a clipped,
 * scrolling panel. setData creates or reuses enough items to fill the panel's clip region plus
 * dummyNum extras. It lays them out from the panel's current scroll offset and binds each item to
 * the data entry its coordinate falls on. Update then watches the parent panel's local position
 * along the scroll axis; when it moves by a unit or more, items that have passed one edge are
 * shifted by the whole item count to the other edge and rebound. Between setData calls, items are
 * deactivated into itemPool instead of destroyed, and getItem reactivates them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxGrid : MonoBehaviour
{
    public enum Direction
    {
        vertical,
        horizontal,
    }
    /// <summary>
    /// Scratch vector shared by every method that places an item; each writer sets all three
    /// components before assigning it.
    /// </summary>
    private Vector3 _v;
    public Direction direction;
    public int itemPerLine = 1;
    public float xOffset;
    public float yOffset;
    public float cellWidth = 100f;
    public float cellHeight = 100f;
    /// <summary>
    /// Prefab instantiated by getItem when the pool has no unused item left.
    /// </summary>
    public UIListGridItemBase listItem;
    public List<UIListGridItemBase> itemList = new List<UIListGridItemBase>();

    /// <summary>
    /// Source list; an item shows entry N when its coordinate is N cells from the origin along the
    /// scroll axis.
    /// </summary>
    public List<object> dataList;

    private UIPanel panel;
    private Transform panelTf;
    /// <summary>
    /// Panel coordinate along the scroll axis at the last detected movement; checkPanelMovement
    /// compares against it and only updates it once the change reaches one unit.
    /// </summary>
    private float panelPrevPosition;

    enum ListDrawStatus
    {
        idle,
        start,
    }
    public enum MoveDirection
    {
        Up,
        Down,
        Left,
        Right,
    }

    /// <summary>
    /// Stays idle until setData finishes, so Update does no recycling before items and data exist.
    /// </summary>
    private ListDrawStatus _listDrawStatus;
    private UIScrollView _dragScrollView;

    // dummy item number
    private int dummyNum = 2;
    // draw item number
    public int totalItemNumber;

    private int _index;
    private UILabel endLineDummy;
    private MoveDirection _panelMoveDirection;
    /// <summary>
    /// Set after any relayout and cleared by Update on the first frame with no movement, when
    /// images are requested for all active items.
    /// </summary>
    private bool needAllImageLoading;

    void Awake()
    {
        // Both components are looked up among the parents; a missing UIPanel throws on the next
        // line, so the grid must sit under a panel.
        _dragScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        panel = NGUITools.FindInParents<UIPanel>(gameObject);
        panelTf = panel.transform;
    }

    void OnEnable()
    {
        // The scroll view is looked up again on every enable, the panel only if it was never
        // found.
        _dragScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (panel == null)
        {
            panel = NGUITools.FindInParents<UIPanel>(gameObject);
            panelTf = panel.transform;
        }
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// First visible data index; the setter ignores values outside 0 to dataList.Count -
    /// itemList.Count, and reposition clamps to that range before assigning.
    /// </summary>
    public int index
    {
        get
        {
            return _index;
        }
        set
        {
            if (_index == value)
            {
                return;
            }
            if (value < 0
              || value > dataList.Count - itemList.Count)
            {
                return;
            }
            _index = value;
        }
    }

    // if item position need to be update, update item position
    void reposition()
    {
        // The first index is clamped to the range the setter accepts, so a list scrolled to its
        // end still lays the rows around the visible area.
        index = Mathf.Clamp(checkFirstIndex(), 0, Mathf.Max(0, dataList.Count - itemList.Count));

        // Example: vertical, cellHeight 100, panel y 250 gives index 2, so the items land at y =
        // -200, -300, -400 and so on, and each binds to entries 2, 3, 4 and so on.
        int num = 0;
        foreach (UIListGridItemBase item in itemList)
        {
            _v = item.cachedTransform.localPosition;

            if (direction == Direction.vertical)
            {
                _v.x = 0;
                _v.y = -(index + num) * cellHeight;
                _v.z = 0;
            }
            else {
                _v.x = (index + num) * cellWidth;
                _v.y = 0f;
                _v.z = 0;
            }

            item.cachedTransform.localPosition = _v;
            setItemData(item);
            num++;
        }
        updateItemPositionRightNow();
        needAllImageLoading = true;
    }

    /// <summary>
    /// Unlike updateItemPosition, checks both edges regardless of movement direction, so it can
    /// correct a layout right after reposition. Each item moves by at most one wrap of itemLength
    /// cells per call.
    /// </summary>
    void updateItemPositionRightNow()
    {
        if (itemList == null || dataList == null)
        {
            return;
        }
        if (panel == null)
        {
            return;
        }
        float offset = direction == Direction.vertical ? panelTf.localPosition.y : panelTf.localPosition.x;
        int itemLength = itemList.Count;
        int dataLength = dataList.Count;

        // check should be move item
        foreach (UIListGridItemBase item in itemList)
        {
            if (direction == Direction.vertical)
            {
                // Item is more than one cell above the visible top (item y plus panel y). It is
                // sent itemLength cells down only if that spot is still inside the list. Example:
                // 7 items, cellHeight 100, panel y 250: the item at 0 gives 250 > 100 and moves to
                // -700, binding entry 7.
                if (item.cachedTransform.localPosition.y + offset > cellHeight)
                {
                    if (item.cachedTransform.localPosition.y - cellHeight * itemLength > -dataLength * cellHeight)
                    {
                        _v.x = 0;
                        _v.y = item.cachedTransform.localPosition.y - cellHeight * itemLength;
                        _v.z = 0;
                        item.cachedTransform.localPosition = _v;
                        setItemData(item);
                    }
                }
                // With dummyNum 2 the bound is -cellHeight * (itemLength - 1); an item below it
                // moves itemLength cells up, but never above y = 0, the first entry.
                if (item.cachedTransform.localPosition.y + offset < -cellHeight * (itemLength - (dummyNum - 1)))
                {
                    if (item.cachedTransform.localPosition.y + cellHeight * itemLength <= 0f)
                    {
                        _v.x = 0;
                        _v.y = item.cachedTransform.localPosition.y + cellHeight * itemLength;
                        _v.z = 0;
                        item.cachedTransform.localPosition = _v;
                        setItemData(item);
                    }
                }
            }
            else {
                // Horizontal mirror: an item past the right edge wraps left by itemLength cells,
                // but never before x = 0.
                if (item.cachedTransform.localPosition.x + offset > cellWidth * (itemLength - (dummyNum - 1)))
                {
                    if (item.cachedTransform.localPosition.x - cellWidth * itemLength >= 0f)
                    {
                        _v.x = item.cachedTransform.localPosition.x - cellWidth * (itemLength);
                        _v.y = 0f;
                        _v.z = 0;
                        item.cachedTransform.localPosition = _v;
                        setItemData(item);
                    }
                }
                // An item more than one cell left of the view wraps to the right, but only onto a
                // cell that still has data.
                if (item.cachedTransform.localPosition.x + offset < -cellWidth)
                {
                    if (item.cachedTransform.localPosition.x + cellWidth * itemLength < (dataLength) * cellWidth)
                    {
                        _v.x = item.cachedTransform.localPosition.x + cellWidth * itemLength;
                        _v.y = 0f;
                        _v.z = 0;
                        item.cachedTransform.localPosition = _v;
                        setItemData(item);
                    }
                }
            }
        }
    }

    // set data
    public void setData(UIScrollView scrollView, List<object> list, bool isResetPos)
    {
        // Must be called on an active object, because items are created and bound with
        // activeInHierarchy checks.
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError("Active GameObject First!");
            return;
        }
        if (listItem == null)
        {
            Debug.LogError("listItem is Null");
            return;
        }
        itemList.Clear();
        dataList = list;
        // remove item and add item cache pool
        itemClear();

        if (direction == Direction.vertical)
        {
            panelPrevPosition = panelTf.localPosition.y;
        }
        else {
            panelPrevPosition = panelTf.localPosition.x;
        }

        int itemLength;
        if (direction == Direction.vertical)
        {
            // Example: clip height 500 and cellHeight 100 give ceil(5) + 2 = 7 items;
            // totalItemNumber is then min(7, dataList.Count), so a short list gets one item per
            // entry.
            itemLength = Mathf.CeilToInt(panel.finalClipRegion.w / cellHeight) + dummyNum;
        }
        else {
            itemLength = Mathf.CeilToInt(panel.finalClipRegion.z / cellWidth) + dummyNum;
        }

        totalItemNumber = Mathf.Min(itemLength, dataList.Count);
        createItemPanel();

        if (isResetPos)
        {
            scrollView.ResetPosition();
        }
        // Relayouts from the current panel offset, so a call without resetting position keeps the
        // scroll location.
        reposition();

        _listDrawStatus = ListDrawStatus.start;
    }
    /// <summary>
    /// Same steps as the UIScrollView overload; only the type whose ResetPosition is called
    /// differs.
    /// </summary>
    public void setData(BoxScrollView scrollView, List<object> list, bool isResetPos)
    {
        if (!gameObject.activeInHierarchy)
        {
            Debug.LogError("Active GameObject First!");
            return;
        }
        if (listItem == null)
        {
            Debug.LogError("listItem is Null");
            return;
        }
        itemList.Clear();
        dataList = list;
        // remove item and add item cache pool
        itemClear();

        if (direction == Direction.vertical)
        {
            panelPrevPosition = panelTf.localPosition.y;
        }
        else {
            panelPrevPosition = panelTf.localPosition.x;
        }

        int itemLength;
        if (direction == Direction.vertical)
        {
            itemLength = Mathf.CeilToInt(panel.finalClipRegion.w / cellHeight) + dummyNum;
        }
        else {
            itemLength = Mathf.CeilToInt(panel.finalClipRegion.z / cellWidth) + dummyNum;
        }

        totalItemNumber = Mathf.Min(itemLength, dataList.Count);
        createItemPanel();

        if (isResetPos)
        {
            scrollView.ResetPosition();
        }
        reposition();

        _listDrawStatus = ListDrawStatus.start;
    }


    /// <summary>
    /// Creates totalItemNumber items at consecutive cells, except that the last item goes onto the
    /// final data cell. While ResetPosition may run in setData, the items therefore span from the
    /// first entry to the last; reposition then moves every item to its final cell.
    /// </summary>
    void createItemPanel()
    {
        for (int n = 0; n < totalItemNumber; ++n)
        {
            UIListGridItemBase item = getItem();
            _v.x = 0;
            _v.y = 0;
            _v.z = 0;
            // Example: 7 items, 20 entries, vertical: items 0 to 5 sit at y = 0 to -500 and item 6
            // at -1900.
            if (n == totalItemNumber - 1)
            {
                if (direction == Direction.vertical)
                {
                    _v.y = -(dataList.Count - 1) * cellHeight;
                }
                else {
                    _v.x = (dataList.Count - 1) * cellWidth;
                }
            }
            else
            {
                if (direction == Direction.vertical)
                {
                    _v.y = -n * cellHeight;
                }
                else {
                    _v.x = n * cellWidth;
                }
            }
            item.cachedTransform.localPosition = _v;
            itemList.Add(item);
            setItemData(item);
        }
    }
    /// <summary>
    /// Asks each active item to load its photo; used once scrolling stops.
    /// </summary>
    public void setAllItemImgLoad()
    {
        foreach (UIListGridItemBase item in itemList)
        {
            setItemImgLoad(item);
        }
    }

    void setItemImgLoad(UIListGridItemBase item)
    {
        if (item.gameObject.activeSelf)
        {
            item.setPhotoLoad();
        }
    }

    // item : coodinate
    // find data by coordinate
    void setItemData(UIListGridItemBase item)
    {
        // Maps the coordinate back to a data index. Vertical y = -300 with cellHeight 100 gives 3;
        // the cast truncates toward zero.
        int num;
        if (direction == Direction.vertical)
        {
            num = -(int)(item.cachedTransform.localPosition.y / cellHeight);
        }
        else {
            num = (int)(item.cachedTransform.localPosition.x / cellWidth);
        }

        // Rebinds only active items with a valid index that differs from the current one; getItem
        // sets index to -1000, so a fresh item always binds when its index is in range.
        if (item.gameObject.activeInHierarchy
            && dataList.Count > num
            && num >= 0
            && item.index != num)
        {
            item.setIndex(num);
            item.setData(dataList[num]);
            setItemImgLoad(item);
        }
    }

    /// <summary>
    /// Vertical uses the panel y directly and horizontal the negated x, because content scrolls up
    /// in +y and left in -x. The floor keeps a partly scrolled row as the first one.
    /// </summary>
    int checkFirstIndex()
    {
        if (panel == null)
        {
            return 0;
        }
        if (direction == Direction.vertical)
        {
            return Mathf.FloorToInt(panelTf.localPosition.y / cellHeight);
        }
        {
            return Mathf.FloorToInt(-panelTf.localPosition.x / cellWidth);
        }
    }

    // if panel is moved, update item position
    void updateItemPosition()
    {
        if (itemList == null || dataList == null)
        {
            return;
        }
        if (panel == null)
        {
            return;
        }
        float offset = direction == Direction.vertical ? panelTf.localPosition.y : panelTf.localPosition.x;
        int itemLength = itemList.Count;
        int dataLength = dataList.Count;

        // check should be move item
        foreach (UIListGridItemBase item in itemList)
        {
            if (direction == Direction.vertical)
            {
                // Only the edge the content is moving away from is checked: moving Up recycles
                // items off the top, moving Down those off the bottom.
                if (_panelMoveDirection == MoveDirection.Up)
                {
                    if (item.cachedTransform.localPosition.y + offset > cellHeight)
                    {
                        if (item.cachedTransform.localPosition.y - cellHeight * itemLength > -dataLength * cellHeight)
                        {
                            _v.x = 0;
                            _v.y = item.cachedTransform.localPosition.y - cellHeight * itemLength;
                            _v.z = 0;
                            item.cachedTransform.localPosition = _v;
                            setItemData(item);
                        }
                    }
                }
                else if (_panelMoveDirection == MoveDirection.Down)
                {
                    if (item.cachedTransform.localPosition.y + offset < -cellHeight * (itemLength - (dummyNum - 1)))
                    {
                        if (item.cachedTransform.localPosition.y + cellHeight * itemLength <= 0f)
                        {
                            _v.x = 0;
                            _v.y = item.cachedTransform.localPosition.y + cellHeight * itemLength;
                            _v.z = 0;
                            item.cachedTransform.localPosition = _v;
                            setItemData(item);
                        }
                    }
                }
            }
            else
            {
                if (_panelMoveDirection == MoveDirection.Right)
                {
                    if (item.cachedTransform.localPosition.x + offset > cellWidth * (itemLength - (dummyNum - 1)))
                    {
                        if (item.cachedTransform.localPosition.x - cellWidth * itemLength >= 0f)
                        {
                            _v.x = item.cachedTransform.localPosition.x - cellWidth * (itemLength);
                            _v.y = 0f;
                            _v.z = 0;
                            item.cachedTransform.localPosition = _v;
                            setItemData(item);
                        }
                    }
                }
                else if (_panelMoveDirection == MoveDirection.Left)
                {
                    // Left movement uses a threshold of one and a half cells here, against one
                    // cell in updateItemPositionRightNow.
                    if (item.cachedTransform.localPosition.x + offset < -cellWidth - cellWidth / 2)
                    {
                        if (item.cachedTransform.localPosition.x + cellWidth * itemLength < (dataLength) * cellWidth)
                        {
                            _v.x = item.cachedTransform.localPosition.x + cellWidth * itemLength;
                            _v.y = 0f;
                            _v.z = 0;
                            item.cachedTransform.localPosition = _v;
                            setItemData(item);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records the direction and returns true only when the panel moved at least one unit along the
    /// scroll axis. A falling y is Down and a falling x is Left.
    /// </summary>
    bool checkPanelMovement()
    {
        if (direction == Direction.vertical)
        {
            if (Mathf.Abs(panelTf.localPosition.y - panelPrevPosition) >= 1)
            {
                if (panelPrevPosition - panelTf.localPosition.y > 0)
                {
                    _panelMoveDirection = MoveDirection.Down;
                }
                else {
                    _panelMoveDirection = MoveDirection.Up;
                }
                panelPrevPosition = panelTf.localPosition.y;
                return true;
            }
        }
        if (direction == Direction.horizontal)
        {
            if (Mathf.Abs(panelTf.localPosition.x - panelPrevPosition) >= 1)
            {
                if (panelPrevPosition - panelTf.localPosition.x > 0)
                {
                    _panelMoveDirection = MoveDirection.Left;
                }
                else {
                    _panelMoveDirection = MoveDirection.Right;
                }
                panelPrevPosition = panelTf.localPosition.x;
                return true;
            }
        }
        return false;
    }


    // if panel movement detected, start update item pos and data
    void Update()
    {
        if (panel == null)
        {
            return;
        }

        // Movement and image loading are handled in separate frames: while the panel keeps moving,
        // only recycling runs; the bulk image request waits for a still frame.
        if (_listDrawStatus == ListDrawStatus.start)
        {
            if (checkPanelMovement())
            {
                updateItemPosition();
                // Item positions changed, so the scroll bars are refreshed to match.
                if (_dragScrollView != null) _dragScrollView.UpdateScrollbars(true);
                needAllImageLoading = true;
            }
            // メモリにのせちゃう
            else if (needAllImageLoading)
            {
                setAllItemImgLoad();
                needAllImageLoading = false;
            }
        }
    }

    #region item

    int itemPoolIndex = 0;
    int itemItemPoolLength;

    /// <summary>
    /// Returns the next deactivated pooled item, or a new prefab instance parented under this grid
    /// when the pool is used up.
    /// </summary>
    UIListGridItemBase getItem()
    {
        UIListGridItemBase item;
        if (itemPoolIndex < itemItemPoolLength)
        {
            item = itemPool[itemPoolIndex];
            item.cachedTransform = item.transform;
            item.gameObject.SetActive(true);
            itemPoolIndex++;
        }
        else
        {
            item = Instantiate(listItem) as UIListGridItemBase;
            item.cachedTransform = item.transform;
            // Assigning transform.parent keeps world scale, so the prefab's local scale is saved
            // and restored after reparenting.
            Vector3 localScale = item.cachedTransform.localScale;
            item.transform.parent = transform;
            item.cachedTransform.localScale = localScale;
        }
        // Sentinel index so that the next setItemData always binds data.
        item.index = -1000;
        return item;
    }
    UIListGridItemBase[] itemPool;
    /// <summary>
    /// With destroy set, every descendant object is destroyed and the pool is emptied. Otherwise
    /// all item children are collected into itemPool and deactivated for reuse.
    /// </summary>
    public void itemClear(bool destroy = false)
    {
        if (destroy)
        {
            // remove item from scene
            Transform[] _trans = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform _tran in _trans)
            {
                if (_tran.gameObject != gameObject)
                {
                    _tran.gameObject.SetActive(true);
                    Destroy(_tran.gameObject);
                }
            }
            itemList.Clear();
            itemPool = null;
            itemPoolIndex = 0;
            itemItemPoolLength = 0;
        }
        else
        {
            // add item to cacheList
            for (int i = 0; i < itemItemPoolLength; i++)
            {
                // Reactivates the previous pool first, because GetComponentsInChildren skips
                // inactive objects by default and would otherwise miss them.
                itemPool[i].gameObject.SetActive(true);
            }
            itemPool = gameObject.GetComponentsInChildren<UIListGridItemBase>();
            itemPoolIndex = 0;
            itemItemPoolLength = itemPool.Length;
            int itemLength = dataList.Count;
            for (int i = 0; i < itemItemPoolLength; i++)
            {
                // Every pooled item starts inactive; getItem reactivates them in pool order.
                itemPool[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
