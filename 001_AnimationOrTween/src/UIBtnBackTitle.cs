using UnityEngine;

public class UIBtnBackTitle : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/// <summary>
	/// NGUI sends OnClick here. This handler only logs.
	/// </summary>
	public void OnClick()
	{
		Debug.Log ( "OnClick");
	}

}
