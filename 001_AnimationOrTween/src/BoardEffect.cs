/*
 * Plays a board particle effect and returns itself to BoardEffectMgr once it has run longer than
 * destroyDelay seconds; Play restarts every child particle system and resets the timer.
 */
using UnityEngine;

public class BoardEffect : MonoBehaviour {
	public EFFECT_TYPE effectType;

	// cash component.
	BoardEffectMgr _boardEffectMgr;
	ParticleSystem[] _psComponents;

	float _timer;

	public float destroyDelay = -1.0f;


	void Awake() {
		_psComponents = gameObject.GetComponentsInChildren<ParticleSystem>();
		_boardEffectMgr = BoardEffectMgr.instance;
	}
	
	void OnEnable() {
		
	}


	// Use this for initialization
	void Start () {
	
	}

	public void Play() {
		for(int i=0; i<_psComponents.Length; i++) {
			_psComponents[i].time = 0f;
			_psComponents[i].Play();
		}
		_timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;

		// With the default of -1, the first Update already passes the delay and hands the effect
		// back.
		if (_timer > destroyDelay) {
			_boardEffectMgr.RemoveBoardEffect(this);
		}
	}
}
