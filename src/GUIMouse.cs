/*
 * Holds three statics shared across instances: flags click and show, and Vector2 pos.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIMouse : MonoBehaviour
{
	[NonSerialized]
	public static bool click;

	[NonSerialized]
	public static bool show;

	[NonSerialized]
	public static Vector2 pos;
}
