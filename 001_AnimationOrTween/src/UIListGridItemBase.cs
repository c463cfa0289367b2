using UnityEngine;

public abstract class UIListGridItemBase : MonoBehaviour{
    public Transform cachedTransform;
    /// <summary>
    /// The index of the item.
    /// </summary>
    public int index = 0;
    protected int _idx;

    /// <summary>
    /// Caches the transform before initAwake runs, so subclasses can already use cachedTransform
    /// there.
    /// </summary>
    private void Awake() {
        // Get the cached transform for significant performance gains (Transform's deferencing is slow)
        cachedTransform = transform;
        initAwake();
    }
    protected abstract void initAwake();
    public abstract void setPhotoLoad();
    public abstract void setData(object obj);

    /// <summary>
    /// Set the index of the slot.
    /// </summary>
    public void setIndex(int idx) {
        // Keeps the protected and public copies of the index equal.
        _idx = idx;
        index = idx;
    }
}
