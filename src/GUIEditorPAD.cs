/*
 * Holds two static integers, focus and objLen, shared across all instances.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIEditorPAD : MonoBehaviour
{
	[NonSerialized]
	public static int focus;

	[NonSerialized]
	public static int objLen;
}
