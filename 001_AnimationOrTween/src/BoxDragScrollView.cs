using UnityEngine;

/// <summary>
/// Simple script that should be attached to a panel that will make it draggable.
/// When combined with a BoxScrollView, it will make it draggable.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Scroll View")]
public class BoxDragScrollView : MonoBehaviour
{
    public BoxScrollView scrollView;

    [SerializeField]
    [HideInInspector]
    BoxScrollView draggablePanel;

    Transform mTrans;
    BoxScrollView mScroll;
    bool mAutoFind = false;

    /// <summary>
    /// Find the scroll view on start.
    /// </summary>

    void OnEnable()
    {
        mTrans = transform;

        // Moves the older serialized draggablePanel into scrollView and clears it, so it is copied
        // only once.
        if (scrollView == null && draggablePanel != null)
        {
            scrollView = draggablePanel;
            draggablePanel = null;
        }

        if (mAutoFind || mScroll == null) FindScrollView();
    }

    void FindScrollView()
    {
        BoxScrollView sv = NGUITools.FindInParents<BoxScrollView>(mTrans);

        // mAutoFind marks a scroll view taken from the parents, which may be looked up again
        // later.
        if (scrollView == null || (mAutoFind && mScroll == scrollView))
        {
            scrollView = sv;
            mAutoFind = true;
        }
        else if (scrollView == sv)
        {
            mAutoFind = true;
        }

        mScroll = scrollView;
    }

    void Start() { FindScrollView(); }

    void OnPress(bool pressed)
    {
        // scrollView was set from outside since the last search, so stop looking it up
        // automatically.
        if (mAutoFind && mScroll != scrollView)
        {
            mScroll = scrollView;
            mAutoFind = false;
        }

        if (scrollView && enabled && NGUITools.GetActive(gameObject))
        {
            scrollView.Press(pressed);

            // On release, an auto-found scroll view is looked up again, so a row moved under
            // another list drags that list.
            if (!pressed && mAutoFind)
            {
                scrollView = NGUITools.FindInParents<BoxScrollView>(mTrans);
                mScroll = scrollView;
            }
        }
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this)) scrollView.Drag();
    }

    /// <summary>
    /// Scroll the object.
    /// </summary>

    void OnScroll(float delta)
    {
        if (scrollView && NGUITools.GetActive(this)) scrollView.Scroll(delta);
    }
}
