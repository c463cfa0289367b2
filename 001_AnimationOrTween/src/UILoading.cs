using UnityEngine;

public class UILoading : MonoBehaviour 
{
	/// <summary>
	/// lblLoadingTip is exposed for assignment; nothing here reads or sets it.
	/// </summary>
	public	UILabel		lblLoadingTip;
	
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
}
