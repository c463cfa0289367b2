/*
 * Marks this component to persist across scene loads when it wakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DontDestroyScript : MonoBehaviour {

	public string objectName;
	
	static Dictionary<string, int> objectDic = new Dictionary<string, int>();
	
	private void Awake() {
		
		DontDestroyOnLoad(this);

	}
	
}
