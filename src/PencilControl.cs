/*
 * Holds two statics shared across instances: int navRef and Vector3 newLoc.
 */
using System;
using UnityEngine;

[Serializable]
public class PencilControl : MonoBehaviour
{
	[NonSerialized]
	public static int navRef;

	[NonSerialized]
	public static Vector3 newLoc;
}
