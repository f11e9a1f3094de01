using System;
using UnityEngine;

[Serializable]
public class FireworkControl : MonoBehaviour
{
	public float timeLimit = 3f;
	private float startTime;

	public virtual void Start()
	{
		startTime = Time.time;
	}

	public virtual void Update()
	{
		if (Time.time - startTime >= timeLimit) Destroy(gameObject);
	}
}
