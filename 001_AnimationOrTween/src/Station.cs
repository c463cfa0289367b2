/*
 * On enable, parses a two-digit stage id from name characters 8–9 and shows imgStar1 only for
 * stages at or past PlayerInfo.currStage.
 */
using UnityEngine;

public class Station : MonoBehaviour {

	public int stageId;

	public tk2dSprite imgPoint;

	public tk2dSprite imgStar1;

	void OnEnable() {
		string name = gameObject.name;
		stageId = int.Parse(name.Substring(8, 2));

		PlayerInfo playerInfo = PlayerInfo.instance;
		if(stageId >= playerInfo.currStage)
		{
			imgStar1.gameObject.SetActive(true);
		}
		else
		{
			imgStar1.gameObject.SetActive(false);
		}
	}

	void OnDisable() {

	}
}
