/*
 * Makes a pilot head sway on its CharacterJoint as a bike rides. Each frame, the shared paralysis
 * flag sets or restores the joint's twist limits. Then, if the front wheel spins forward and the
 * bike moves fast, the swing2 limit opens and torque turns the head; otherwise the limit decays
 * toward zero. Start must run first to find the joint, the bike body five parents up and the front
 * wheel.
 */
using System;
using UnityEngine;

[Serializable]
public class PilotHead : MonoBehaviour {
	[NonSerialized]
	public static bool isParalized;
	public float rotSpeed;

	private CharacterJoint myJoint;
	private float motorInput;
	private Rigidbody bike;
	private Rigidbody bikeWheel;
	private Rigidbody myRigidbody;
	/// <summary>
	/// Lets the normal twist limits be restored once, on the first frame after paralysis ends.
	/// </summary>
	private bool wasParalyzed;

	public PilotHead () {
		rotSpeed = 2500f;
	}

	public virtual void Start () {
		isParalized = false;
		myRigidbody = rigidbody;
		myJoint = (CharacterJoint)GetComponent (typeof(CharacterJoint));
		bike = transform.parent.parent.parent.parent.parent.rigidbody;
		bikeWheel = bike.transform.Find ("TRIAL/Manubrio/FrontWheel").rigidbody;
	}

	public virtual void Update () {
		if (isParalized) {
			wasParalyzed = true;
			SoftJointLimit low = myJoint.lowTwistLimit;
			low.limit = 30;
			myJoint.lowTwistLimit = low;
			SoftJointLimit high = myJoint.highTwistLimit;
			high.limit = 40;
			myJoint.highTwistLimit = high;
		}
		else if (wasParalyzed) {
			wasParalyzed = false;
			SoftJointLimit low = myJoint.lowTwistLimit;
			low.limit = -10;
			myJoint.lowTwistLimit = low;
			SoftJointLimit high = myJoint.highTwistLimit;
			high.limit = 0;
			myJoint.highTwistLimit = high;
		}
		// The twist updates above run before this check, so they still apply while crashed or
		// replaying.
		if (GUISettingss.isPilotCrashed || myJoint == null || !GUISettingss.isCameraReady || bike == null || bikeWheel == null || GUISettingss.isOnReplay)
			return;

		if (bikeWheel.angularVelocity.z > 1.125f && bike.velocity.magnitude > 5f) {
			SoftJointLimit swing = myJoint.swing2Limit;
			swing.limit = 60;
			myJoint.swing2Limit = swing;
			myRigidbody.AddTorque(this.transform.up * Time.deltaTime * rotSpeed);
		} else {
			// At 60 fps each frame removes about 0.83 degrees; a limit of 0.5 would go negative,
			// so it is set to 0 instead.
			if (myJoint.swing2Limit.limit-Time.deltaTime*50 <= 0) {
				SoftJointLimit swing = myJoint.swing2Limit;
				swing.limit = 0;
				myJoint.swing2Limit = swing;
			}
			else {
				SoftJointLimit swing = myJoint.swing2Limit;
				swing.limit -= Time.deltaTime*50;
				myJoint.swing2Limit = swing;
			}
		}
	}

	public virtual void Main () {
	}
}
