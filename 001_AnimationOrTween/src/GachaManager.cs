/*
 * Draws one item from a named random box. It rolls 0 to 99 and walks the box's percent weights as
 * running totals. It logs an error if the weights do not sum to 100. A character the player
 * already owns is turned into a badge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




using Object = UnityEngine.Object;

public class GachaManager : MonoBehaviour {
	public static RandomBoxData GetRandomBoxItem(string randomBox)
	{
		// The dictionary indexer throws if randomBox is not a key.
		List<RandomBoxData> box = StoreDatas.instance.randomBoxDatas[randomBox];
		
		// The integer overload excludes the upper bound, so the roll is 0 to 99.
		int rand = UnityEngine.Random.Range(0, 100);
		
		int maxNum = 0;
		
		RandomBoxData resultData = new RandomBoxData();
		
		// With percents 50, 30 and 20 and a roll of 65, the running total reaches 50 and then 80,
		// so the second entry is copied. If no total passes the roll, resultData stays freshly
		// constructed.
		for (int i = 0; i < box.Count; ++i) {
			RandomBoxData data = box[i];
			maxNum += (int)data.percent;
			if (rand < maxNum) {
				resultData.Copy(data);
				break;
			}
		}
		
		int totalPercent = 0;
		for (int i = 0; i < box.Count; ++i)
		{
			totalPercent += (int)box[i].percent;
		}
		
		if (totalPercent != 100)
		{
			Debug.LogError("GetRandomBoxItem err!! " + maxNum + " " + resultData + " " + randomBox);
		}
		
		// An already owned character and costume pair keeps its data but becomes a Badge item.
		if (resultData.itemType == RandomBoxData.ItemType.Char) {
			if( PlayerInfo.instance.IsCharaBelongTo(resultData.charId, resultData.costumeId) == true )
			{
				Debug.Log("GetRandomBoxItem HasCharacter change to Badge " + resultData.charId + " " + resultData.costumeId);
				resultData.itemType = RandomBoxData.ItemType.Badge;
			}
		}
		
		Debug.Log("======== GetRandomBoxItem ========");
		Debug.Log("name: " + resultData.name + " itemType: " + resultData.itemType 
				  + " charId: " + resultData.charId + "\n costumeId: " + resultData.costumeId
				  + " itemCode: " + resultData.itemCode + " quentity: " + resultData.quentity
				  + " percent: " + resultData.percent);
		Debug.Log("==================================");
		
		return resultData;
	}
}
