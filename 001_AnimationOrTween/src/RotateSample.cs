/*
 * On Start, iTween rotates this object by .25 of a turn (90 degrees) on x, ping-ponging endlessly
 * after a .4 delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
	
	
	void Start () {
		iTween.RotateBy(
			this.gameObject,
			iTween.Hash(
				"x", .25,
				"easeType", "easeInOutBack",
		        "loopType", "pingPong",
				"delay", .4
			)
		);
	}
}
