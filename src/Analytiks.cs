/*
 * Two static counters, runs and totalsessions, kept out of serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class Analytiks : MonoBehaviour
{
	[NonSerialized]
	public static int runs;

	[NonSerialized]
	public static int totalsessions;
}
