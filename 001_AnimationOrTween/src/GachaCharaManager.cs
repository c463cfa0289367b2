/*
 * Presents the character won from a gacha pull. The manager starts hidden, and OnGacha shows it.
 * ShowCharacter loads the prefab named by CharacterDefine from Resources under
 * Prefabs/GachaCharacter, keeps it inactive for 0.4 s and then reveals it and starts its animation
 * loop. OffGacha destroys that character and hides the manager again. The static instance is set
 * in Awake and cleared in OnDestroy.
 */
using System.Collections;
using lormevex;
using UnityEngine;
using System.Collections.Generic;

public class GachaCharaManager : MonoBehaviour
{
	public static GachaCharaManager instacne;
	GachaChara targetChara;
	
	void Awake()
	{
		instacne = this;
		gameObject.SetActive(false);
	}

	public void OnGacha()
	{
		gameObject.SetActive(true);
	}

	public void ShowCharacter(int charaTypeId, int costumeId)
	{
		string prefabName = CharacterDefine.GachaPrafbName(charaTypeId, costumeId);
		string prefabPath = "Prefabs/GachaCharacter/" + prefabName;

		GameObject charaGo = Util.CreateGameObject(gameObject, (GameObject)Resources.Load(prefabPath, typeof(GameObject)));
		charaGo.gameObject.SetActive(false);
		// Only the latest character is tracked, so a second ShowCharacter before OffGacha leaves
		// the earlier one outside OffGacha's reach.
		targetChara = charaGo.GetComponent<GachaChara>();

		StartCoroutine(PlayAnimation());
	}

	IEnumerator PlayAnimation()
	{
		yield return new WaitForSeconds(0.4f);
		targetChara.gameObject.SetActive(true);
		targetChara.PlayAnimation();
	}

	public void OffGacha()
	{
		if (targetChara != null)
		{
			DestroyImmediate(targetChara.gameObject);
		}
		targetChara = null;
		gameObject.SetActive(false);

	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnDestroy()
	{
		instacne = null;
	}

}
