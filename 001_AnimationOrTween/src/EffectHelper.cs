/*
 * Plays the attached ParticleSystem and its children at Start and, if autodestroy is set, destroys
 * the GameObject once playback stops.
 */
using UnityEngine;

public class EffectHelper : MonoBehaviour {
    public bool autodestroy = false;
    
    ParticleSystem ps;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Start()
    {
        ps.Play(true);
    }

    void Update()
    {
        if (autodestroy && !ps.isPlaying)
        {
            Destroy(gameObject);
        }
        
    }
}
