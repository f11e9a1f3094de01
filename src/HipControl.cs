/*
 * On each physics step, turns the hip rigidbody about world Z by the negated Moto2.balance times
 * hipTorque. After a crash it stops adding torque and only moves the object to layer 0.
 */
using UnityEngine;

[System.Serializable]
public class HipControl : MonoBehaviour {
	
	public float	hipTorque;
	private float 	rightLeft;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	private bool isInGame;

	// Use this for initialization
	public virtual void Start () {
		myRigidbody = rigidbody;
		myTransform = transform;
		isInGame = Application.loadedLevelName.Equals("Game");
	}
	
	public virtual void FixedUpdate() {
		if(PilotHead.isParalized)
			return;
		if (myRigidbody.isKinematic)
			return;
		
		if (GUISettingss.isPilotCrashed)
		{
			if (gameObject.layer != 0) gameObject.layer = 0;
		}
		else
		{
			rightLeft = Moto2.balance;
			myRigidbody.AddTorque(Vector3.forward * rightLeft * -hipTorque);
		}
	}
}
