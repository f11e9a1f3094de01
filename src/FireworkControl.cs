/*
 * Destroys its GameObject timeLimit seconds (3 by default) after Start.
 */
using System;
using UnityEngine;

[Serializable]
public class FireworkControl : MonoBehaviour
{
	public float timeLimit = 3f;

	public virtual void Start()
	{
		Destroy(gameObject, timeLimit);
	}
}
