/*
 * Holds the start and end text indices of one tutorial talk.
 */
using UnityEngine;

public class TutorailTalkInfo
{
	public int startTextIndex;
	
	public int endTextIndex;
	
	public TutorailTalkInfo( int textIndex, int endTextIndex)
	{
		startTextIndex = textIndex;
		this.endTextIndex = endTextIndex;
	}
}
