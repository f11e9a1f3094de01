/*
 * Holds one static flag, check, shared across all instances.
 */
using System;
using UnityEngine;

[Serializable]
public class LockControl : MonoBehaviour
{
	[NonSerialized]
	public static bool check;
}
