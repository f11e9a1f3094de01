/*
 * Holds one static flag, restart, shared by all code and instances.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIEditor : MonoBehaviour
{
	[NonSerialized]
	public static bool restart;
}
