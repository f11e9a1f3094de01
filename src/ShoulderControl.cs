/*
 * Each physics step, applies torque about world z opposite to Moto2.balance, unless
 * PilotHead.isParalized is set or the body is kinematic; once GUISettingss.isPilotCrashed is set,
 * it only moves the object to layer 0 instead.
 */
using UnityEngine;
using System;

[Serializable]
public class ShoulderControl : MonoBehaviour {

	public float shoulderTorque;
	
	private float rightLeft;
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;
	
	
	public virtual void Start () {
		
		myTransform = transform;
		myRigidbody = rigidbody;
		isInGame = Application.loadedLevelName.Equals("Game");
	}
	
	
	public virtual void FixedUpdate () {
		
		if(PilotHead.isParalized) return;
		
		if(myRigidbody.isKinematic) return;
		
		if(GUISettingss.isPilotCrashed) {
			
			if(gameObject.layer != 0) gameObject.layer = 0;
			
		}
		
		else {
		
			rightLeft = Moto2.balance;
			
			// For example, a balance of 0.5 with shoulderTorque 10 gives a torque of -5.
			myRigidbody.AddTorque(Vector3.forward * rightLeft * -shoulderTorque);
		
		}
		
		

	}
	
	
	public virtual void Main ()
	{
	}

}
