/*
 * On each physics step, twists the knee rigidbody about world Z by the negated Moto2.balance times
 * kneeTorque. After a crash it stops adding torque and moves itself and its foot object to layer
 * 0.
 */
using UnityEngine;

[System.Serializable]
public class KneeControl : MonoBehaviour {
	
	public float	kneeTorque;
	private float 	rightLeft;
	
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;
	
	
	// Use this for initialization
	public virtual void Start () {
		myTransform = transform;
		myRigidbody = rigidbody;
		isInGame = Application.loadedLevelName.Equals("Game");
	}
	
	public virtual void FixedUpdate() {
		
		if(PilotHead.isParalized)
			return;
		if (myRigidbody.isKinematic)
			return;
		
		if (GUISettingss.isPilotCrashed)
		{
			// The layer check means the child Find calls run only once after the crash, not on
			// every step.
			if (gameObject.layer != 0) {
				gameObject.layer = 0;
				if (gameObject.name.IndexOf("DER") != -1) transform.Find("TOBILLO DER/PIE DER").gameObject.layer = 0;
				else if (gameObject.name.IndexOf("IZQ") != -1) transform.Find("TOBILLO IZQ/PIE IZQ").gameObject.layer = 0;
			}
		}
		else
		{
			rightLeft = Moto2.balance;
			myRigidbody.AddTorque(Vector3.forward * rightLeft * -kneeTorque);
		}
	}
}
