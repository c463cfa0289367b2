/*
 * On Start, iTween moves this object by 2 on x, ping-ponging endlessly after a .1 delay.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour {
	
	
	void Start () {
	iTween.MoveBy(
		this.gameObject,
		iTween.Hash(
			"x", 2,
			"easeType", "easeInOutExpo",
	        "loopType", "pingPong",
			"delay", .1
		)
	);
	}
}
