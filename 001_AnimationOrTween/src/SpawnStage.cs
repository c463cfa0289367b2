/*
 * Turns a placeholder into a real stage marker. MakeStageSelect instantiates the Stage_01 prefab
 * from Resources under the container, which defaults to this object's parent. It copies this
 * object's local transform, sets up the StageSelect with the friend transform and direction, and
 * then hides the placeholder.
 */
using UnityEngine;

public class SpawnStage : MonoBehaviour {

	private const string stagePrefabName = "Stage_01";

	public int stageId = -1;
	public GameObject container;
	public Vector3 friendLocalPostion;
	public Vector3 friendLocalEulerAngles;
	public Vector3 friendLocalScale;
	public StageSelect.Direction direction;

	// Use this for initialization
	void Awake () {
	
	}

	public StageSelect MakeStageSelect() {

		Vector3 localPosition = transform.localPosition;
		Vector3 localEulerAngles = transform.localEulerAngles;
		Vector3 localScale = transform.localScale;

		if (container == null) {
			container = transform.parent.gameObject;
		}

		// An unset stageId (-1) comes from the second '_' part of the name; id 7 gives the name
		// Stage_07 through the D2 format.
		if (stageId == -1) {
			string [] names = gameObject.name.Split('_');
			stageId = int.Parse(names[1]);
		}

		GameObject go = Util.CreateGameObject(container, (GameObject)Resources.Load("Prefabs/WorldMap/Stage_01"));
		go.name = string.Format("Stage_{0:D2}", stageId);
		go.transform.localPosition = localPosition;
		go.transform.localEulerAngles = localEulerAngles;
		go.transform.localScale = localScale;
		StageSelect ss = go.GetComponent<StageSelect>();
		ss.Init ();
		ss.InitFriendTransform(friendLocalPostion, friendLocalEulerAngles, friendLocalScale);
		ss.direction = direction;
		go.gameObject.SetActive(true);
		gameObject.SetActive(false);

		return ss;
			
	}
}
