using UnityEngine;

public class SelectWordButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// NGUI sends OnClick to the clicked object. This handler only writes a log line.
	/// </summary>
	public void OnClick()
	{
		Debug.Log (" SelectWordButton!!" );
	}


}
