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
			int num = 30;
			SoftJointLimit low = myJoint.lowTwistLimit;
			float num2 = low.limit = num;
			myJoint.lowTwistLimit = low;
			int num3 = 40;
			SoftJointLimit high = myJoint.highTwistLimit;
			float num4 = high.limit = num3;
			myJoint.highTwistLimit = high;
		}
		else if (wasParalyzed) {
			wasParalyzed = false;
			int num = -10;
			SoftJointLimit low = myJoint.lowTwistLimit;
			float num2 = low.limit = num;
			myJoint.lowTwistLimit = low;
			int num3 = 0;
			SoftJointLimit high = myJoint.highTwistLimit;
			float num4 = high.limit = num3;
			myJoint.highTwistLimit = high;
		}
		if (GUISettingss.isPilotCrashed || myJoint == null || !GUISettingss.isCameraReady || bike == null || bikeWheel == null || GUISettingss.isOnReplay)
			return;

		if (bikeWheel.angularVelocity.z > 1.125f && bike.velocity.magnitude > 5f) {
			int num = 60;
			SoftJointLimit swing = myJoint.swing2Limit;
			float num2 = swing.limit = num;
			myJoint.swing2Limit = swing;
			myRigidbody.AddTorque(this.transform.up * Time.deltaTime * rotSpeed);
		} else {
			if (myJoint.swing2Limit.limit-Time.deltaTime*50 <= 0) {
				int num = 0;
				SoftJointLimit swing = myJoint.swing2Limit;
				float num2 = swing.limit = num;
				myJoint.swing2Limit = swing;
			}
			else {
				float num3 = myJoint.swing2Limit.limit-Time.deltaTime*50;
				SoftJointLimit swing = myJoint.swing2Limit;
				float num2 = swing.limit = num3;
				myJoint.swing2Limit = swing;
			}
		}
	}

	public virtual void Main () {
	}
}
