/*
 * Plays the particle system on the same GameObject each time the effect is enabled, and again
 * whenever Play is called.
 */
using UnityEngine;

public class BlockEffect : MonoBehaviour
{
    public FX_BLOCK_TYPE type;
    public BLOCK_COLOR color;

    ParticleSystem ps;

    // Use this for initialization
    void Awake()
    {
        ps = gameObject.GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        if (ps != null)
        {
            ps.Play(true);
        }
    }

    public void Play()
    {
        ps.Play(true);
    }
}
