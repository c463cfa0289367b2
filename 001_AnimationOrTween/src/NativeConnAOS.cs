/*
 * Holds two static Android JNI handles that start as null.
 */
using UnityEngine;

public class NativeConnAOS : MonoBehaviour 
{
	private static AndroidJavaClass jniApsalar = null;
	private static AndroidJavaObject jniCurrentActivity = null;
}
