using UnityEngine;

public class ResetData : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Wipes all saved preferences, then quits.
	/// </summary>
	void OnClick()
	{
		PlayerPrefs.DeleteAll();

		Application.Quit();
	}

}
