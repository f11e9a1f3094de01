using System;
using UnityEngine;

// Turns the mill: mode 1 clockwise, -1 counter-clockwise, 0 still (the mode is kept in the piece's name "Mill-7*<mode>").
[Serializable]
public class MillController : MonoBehaviour
{
	public float speed = 90f;
	public int mode;

	public virtual void SetMode(int newMode)
	{
		mode = newMode;
	}

	public virtual void ChangeMode()
	{
		mode++;
		if (mode > 1) mode = -1;
	}

	public virtual void Update()
	{
		if (mode != 0) transform.localRotation = transform.localRotation * Quaternion.AngleAxis(-mode * speed * Time.deltaTime, Vector3.forward);
	}
}
