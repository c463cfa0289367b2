using UnityEngine;

/// <summary>
/// Holds a character index set in the Inspector.
/// </summary>
public class EditCharaInfo : MonoBehaviour {
	
	public int charaIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
