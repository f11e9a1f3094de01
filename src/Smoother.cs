using System;
using UnityEngine;

[Serializable]
public class Smoother
{
	// Centred moving average over window points on each side; the window narrows at the ends, so they stay put.
	public static Vector3[] SmoothArray(Vector3[] points, int window)
	{
		Vector3[] smoothed = new Vector3[points.Length];
		for (int i = 0; i < points.Length; i++) {
			int k = Math.Min(Math.Max(window, 0), Math.Min(i, points.Length - 1 - i));
			Vector3 sum = Vector3.zero;
			for (int j = i - k; j <= i + k; j++) sum += points[j];
			smoothed[i] = sum / (2 * k + 1);
		}
		return smoothed;
	}
}
