/*
 * Keeps the Renderers found at Start on this object and its children one step in front of or
 * behind a target. The target is an NGUI widget's draw-call render queue, used when it has a draw
 * call, or else a tk2d sprite's sorting order. Each FixedUpdate adds 1 for FRONT or subtracts 1
 * for BACK, and writes to the renderers only when the result differs from _lastQueue.
 */
using UnityEngine;

[AddComponentMenu("Utility/RenderQueueModifier")]
public class RenderQueueModifier : MonoBehaviour
{
    public UIWidget m_target;
    public tk2dBaseSprite m_tk2dTarget;
    public RenderType m_type;
    Renderer[] _renderers;
    int _lastQueue;

    public bool useSharedMaterialType = false;
	// Use this for initialization
	void Start ()
    {
        _renderers = GetComponentsInChildren<Renderer>();
	}
    
    void FixedUpdate()
    {
        if( m_target != null && m_target.drawCall != null ){
            FixedUpdateNGUI();
        }
        else if( m_tk2dTarget != null ){
            FixedUpdatetk2d();
        }
    }
	
    void FixedUpdateNGUI()
    {
        int queue = m_target.drawCall.renderQueue;
        // For example, queue 3000 with FRONT gives 3001. With useSharedMaterialType the value goes
        // on the shared material, which affects every renderer using it, instead of each
        // renderer's own material instance.
        queue += (m_type == RenderType.FRONT) ? +1 : -1;
        if (_lastQueue != queue)
        {
            _lastQueue = queue;
            if (useSharedMaterialType)
            {
                foreach (Renderer renderer in _renderers)
                {
					renderer.sharedMaterial.renderQueue = _lastQueue;
            }
        }
            else
            {
                foreach (Renderer renderer in _renderers)
                {
                    renderer.material.renderQueue = _lastQueue;
                }
            }

        }
    }

    void FixedUpdatetk2d()
    {
        int order = m_tk2dTarget.SortingOrder;
        order += (m_type == RenderType.FRONT) ? +1 : -1;
        if( _lastQueue != order ){
            _lastQueue = order;
            foreach( Renderer renderer in _renderers ){
                renderer.sortingOrder = _lastQueue;
            }
        }
    }
	
    public enum RenderType
    {
        FRONT,
        BACK,
    }
}
