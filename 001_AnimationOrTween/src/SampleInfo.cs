/*
 * Each OnGUI pass draws an immediate-mode label, then a second label and a button in a horizontal
 * row; clicking the button opens a fixed web page in the browser.
 */
using UnityEngine;

public class SampleInfo : MonoBehaviour {
	
	void OnGUI () {
		GUILayout.Label ("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// BeginHorizontal must be paired with the EndHorizontal below, or the GUILayout groups
		// fall out of balance.
		GUILayout.BeginHorizontal();	
		GUILayout.Label ("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		if(GUILayout.Button("http://itween.pixelplacement.com")){
			Application.OpenURL("http://itween.pixelplacement.com"); 
		}
		GUILayout.EndHorizontal();	
	}	
}
