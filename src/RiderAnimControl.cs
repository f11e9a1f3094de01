/*
 * Drives a rider's switch from animated pose to ragdoll crash. Start freezes a hand animation clip
 * and turns off collisions between layer 13 and layers 0 and 9. Update triggers a crash on the
 * Escape key, on the static eject flag, or when the head stays near the right knee for over 0.7 s.
 * On the first crashed frame it unparents the rider and starts two coroutines. DetachFromBike
 * breaks joints and swaps the bike for a static copy, while ResetRagdoll loosens one joint's
 * limits per frame.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RiderAnimControl : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance: setting it true from anywhere crashes each rider on its next
	/// Update. It is cleared in Start and when it is consumed.
	/// </summary>
	[NonSerialized]
	public static bool eject;

	/// <summary>
	/// Multiplier on real seconds when the crash clip is advanced by hand in Update.
	/// </summary>
	public float animationSpeed;

	/// <summary>
	/// When true, DetachFromBike skips the crash sound.
	/// </summary>
	public bool wasPilotTouched;

	public bool isCrashed;

	public Transform leftHand;

	public Transform rightHand;

	public GameObject staticBike;

	public CharacterJoint head;

	public CharacterJoint torso;

	public CharacterJoint leftArm;

	public CharacterJoint leftElbow;

	public CharacterJoint rightArm;

	public CharacterJoint rightElbow;

	public CharacterJoint leftHip;

	public CharacterJoint rightHip;

	public CharacterJoint leftKnee;

	public CharacterJoint rightKnee;

	/// <summary>
	/// Set with isCrashed by Escape or eject. It adds an ejection impulse and skips the crash
	/// sound.
	/// </summary>
	public bool isSuicide;

	private GameObject bike;

	private Component[] myJoints;

	/// <summary>
	/// Ensures the detach and ragdoll setup runs once, even though isCrashed stays true every frame
	/// afterwards.
	/// </summary>
	private bool isCrashing;

	private string animName;

	private bool isInGame;

	/// <summary>
	/// Together with offsetTime, records when the current head-near-knee spell began.
	/// </summary>
	private bool isInBadPosition;

	private float offsetTime;

	public virtual IEnumerator Start()
	{
		eject = false;
		isInGame = Application.loadedLevelName.Equals("Game");
		// Cached here because Update later clears transform.parent, and the coroutines still need
		// the bike.
		bike = transform.parent.gameObject;
		Physics.IgnoreLayerCollision(0, 13, true);
		Physics.IgnoreLayerCollision(9, 13, true);
		// The rest of the setup runs one frame later.
		yield return null;
		int pilot = GUISettingss.pilot;
		animName = ((pilot < 2) ? "HandMale" : "HandFem");
		animation.wrapMode = WrapMode.Once;
		// Speed 0 holds the clip's first pose, so only the manual time stepping in Update moves
		// it.
		animation[animName].speed = 0f;
		animation.CrossFade(animName);
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || eject)
		{
			isCrashed = true;
			isSuicide = true;
			eject = false;
		}
		if (isCrashed)
		{
			GUISettingss.isPilotCrashed = true;
			Physics.IgnoreLayerCollision(0, 13, false);
			Physics.IgnoreLayerCollision(9, 13, false);
			// Stops at 80% of the clip length. With a 1 s clip and animationSpeed 2 at 60 fps,
			// each frame adds about 0.033 s, so the clip reaches 0.8 s in about 24 frames.
			if (!(animation[animName].time >= animation[animName].length * 0.8f))
			{
				animation[animName].time += Time.deltaTime * animationSpeed;
			}
			if (!isCrashing)
			{
				isCrashing = true;
				// Must come before the unparent below, since transform.parent is null afterwards.
				// This replaces any earlier constraints with only a Z position freeze.
				transform.parent.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
				transform.parent = null;
				leftHand.localRotation = Quaternion.identity;
				rightHand.localRotation = Quaternion.identity;
				// Collected before the coroutines start, because DetachFromBike iterates this
				// array.
				myJoints = bike.GetComponents(typeof(ConfigurableJoint));
				StartCoroutine(DetachFromBike());
				StartCoroutine(ResetRagdoll());
			}
		}
		else if (Vector3.Distance(head.transform.position, rightKnee.transform.position) < 15f)
		{
			// Example: if the head first comes within 15 units at t = 10.0, isCrashed is set on
			// the first frame after t = 10.7, provided the distance never reaches 15 in between.
			if (!isInBadPosition)
			{
				isInBadPosition = true;
				offsetTime = Time.time;
			}
			if (Time.time - offsetTime > 0.7f)
			{
				isCrashed = true;
			}
		}
		else
		{
			// Resets the timer, so the next close approach needs a fresh 0.7 s.
			isInBadPosition = false;
		}
	}

	public virtual IEnumerator DetachFromBike()
	{
		foreach (ConfigurableJoint joint in myJoints)
		{
			// Zero break thresholds let the physics engine break the joint under any load. Only
			// joints whose connected body name contains either substring are affected, and
			// destroyed joints are skipped.
			if (joint != null && (joint.connectedBody.name.IndexOf("DER") > -1 || joint.connectedBody.name.IndexOf("IZQ") > -1))
			{
				joint.breakForce = 0f;
				joint.breakTorque = 0f;
			}
		}
		yield return null;
		if (isSuicide)
		{
			// The extra term applies only when the bike moves toward +x. For example, a velocity
			// magnitude of 20 gives 1250 + 200 = 1450; a bike standing still or moving toward -x
			// gives 1250.
			float ejectForce = 1250f + ((bike.rigidbody.velocity.x <= 0f) ? 0f : 10f * bike.rigidbody.velocity.magnitude);
			torso.rigidbody.AddForce((bike.transform.up - bike.transform.right) * ejectForce, ForceMode.Impulse);
		}
		// The copy takes over the bike's pose and motion below, so the swap is seamless while the
		// original is parked far away.
		GameObject crashedBike = (GameObject)Object.Instantiate(staticBike, bike.transform.position, bike.transform.rotation);
		MotoSound motoSound = (MotoSound)crashedBike.GetComponent(typeof(MotoSound));
		if (!isSuicide && !wasPilotTouched)
		{
			motoSound.PlayCrash();
		}
		// Angular velocity is in radians per second, so the fade plays only when the rear wheel
		// spins faster than 5 rad/s.
		if (!(bike.transform.Find("TRIAL/RearWheel").rigidbody.angularVelocity.magnitude <= 5f))
		{
			motoSound.PlayFade();
		}
		crashedBike.rigidbody.velocity = bike.rigidbody.velocity;
		crashedBike.rigidbody.angularVelocity = bike.rigidbody.angularVelocity;
		crashedBike.rigidbody.position = bike.rigidbody.position;
		crashedBike.rigidbody.rotation = bike.rigidbody.rotation;
		Vector3 position = bike.transform.position;
		position.y = -10000f;
		bike.transform.position = position;
		// When the end is reached, the parked original keeps its velocity and is never destroyed
		// here.
		if (!GUISettingss.isEndReached)
		{
			bike.rigidbody.velocity = Vector3.zero;
			bike.rigidbody.angularVelocity = Vector3.zero;
			if (isInGame)
			{
				bike.SendMessage("StopAudio");
			}
			yield return new WaitForSeconds(45f);
			Object.Destroy(bike);
		}
	}

	public virtual IEnumerator ResetRagdoll()
	{
		head.rigidbody.useGravity = true;
		// SoftJointLimit is a struct, so each limit is copied, edited and assigned back. Editing
		// it alone would change nothing on the joint.
		SoftJointLimit limit = head.lowTwistLimit;
		limit.limit = -40f;
		head.lowTwistLimit = limit;
		limit = head.highTwistLimit;
		limit.limit = 25f;
		head.highTwistLimit = limit;
		limit = head.swing1Limit;
		limit.limit = 25f;
		head.swing1Limit = limit;
		limit = head.swing2Limit;
		limit.limit = 0f;
		head.swing2Limit = limit;
		// Spring and damper are each written through a fresh read, so the previous swing2 edits
		// are kept.
		limit = head.swing2Limit;
		limit.spring = 10f;
		head.swing2Limit = limit;
		limit = head.swing2Limit;
		limit.damper = 100f;
		head.swing2Limit = limit;
		// Yielding between joints spreads the changes across about ten frames, one body part per
		// frame.
		yield return null;
		limit = torso.lowTwistLimit;
		limit.limit = -20f;
		torso.lowTwistLimit = limit;
		limit = torso.highTwistLimit;
		limit.limit = 20f;
		torso.highTwistLimit = limit;
		limit = torso.swing1Limit;
		limit.limit = 10f;
		torso.swing1Limit = limit;
		yield return null;
		// The arms also get new twist and swing axes before their limits are set.
		leftArm.axis = new Vector3(0f, 1f, 0f);
		leftArm.swingAxis = new Vector3(0f, 0f, 1f);
		limit = leftArm.lowTwistLimit;
		limit.limit = -70f;
		leftArm.lowTwistLimit = limit;
		limit = leftArm.highTwistLimit;
		limit.limit = 10f;
		leftArm.highTwistLimit = limit;
		limit = leftArm.swing1Limit;
		limit.limit = 20f;
		leftArm.swing1Limit = limit;
		limit = leftArm.swing2Limit;
		limit.limit = 0f;
		leftArm.swing2Limit = limit;
		limit = leftArm.swing2Limit;
		limit.spring = 20000f;
		leftArm.swing2Limit = limit;
		limit = leftArm.swing2Limit;
		limit.damper = 1000f;
		leftArm.swing2Limit = limit;
		yield return null;
		rightArm.axis = new Vector3(0f, 1f, 0f);
		rightArm.swingAxis = new Vector3(0f, 0f, 1f);
		limit = rightArm.lowTwistLimit;
		limit.limit = -70f;
		rightArm.lowTwistLimit = limit;
		limit = rightArm.highTwistLimit;
		limit.limit = 10f;
		rightArm.highTwistLimit = limit;
		limit = rightArm.swing1Limit;
		limit.limit = 20f;
		rightArm.swing1Limit = limit;
		limit = rightArm.swing2Limit;
		limit.limit = 0f;
		rightArm.swing2Limit = limit;
		yield return null;
		leftElbow.axis = new Vector3(0f, 1f, 0f);
		leftElbow.swingAxis = new Vector3(0f, 0f, 1f);
		limit = leftElbow.lowTwistLimit;
		limit.limit = -90f;
		leftElbow.lowTwistLimit = limit;
		limit = leftElbow.highTwistLimit;
		limit.limit = 40f;
		leftElbow.highTwistLimit = limit;
		limit = leftElbow.swing1Limit;
		limit.limit = 0f;
		leftElbow.swing1Limit = limit;
		limit = leftElbow.swing2Limit;
		limit.limit = 30f;
		leftElbow.swing2Limit = limit;
		yield return null;
		rightElbow.axis = new Vector3(0f, 1f, 0f);
		rightElbow.swingAxis = new Vector3(0f, 0f, 1f);
		limit = rightElbow.lowTwistLimit;
		limit.limit = -90f;
		rightElbow.lowTwistLimit = limit;
		limit = rightElbow.highTwistLimit;
		limit.limit = 40f;
		rightElbow.highTwistLimit = limit;
		limit = rightElbow.swing1Limit;
		limit.limit = 0f;
		rightElbow.swing1Limit = limit;
		limit = rightElbow.swing2Limit;
		limit.limit = 30f;
		rightElbow.swing2Limit = limit;
		yield return null;
		limit = leftHip.lowTwistLimit;
		limit.limit = -20f;
		leftHip.lowTwistLimit = limit;
		limit = leftHip.highTwistLimit;
		limit.limit = 40f;
		leftHip.highTwistLimit = limit;
		limit = leftHip.swing1Limit;
		limit.limit = 30f;
		leftHip.swing1Limit = limit;
		yield return null;
		limit = rightHip.lowTwistLimit;
		limit.limit = -20f;
		rightHip.lowTwistLimit = limit;
		limit = rightHip.highTwistLimit;
		limit.limit = 40f;
		rightHip.highTwistLimit = limit;
		limit = rightHip.swing1Limit;
		limit.limit = 30f;
		rightHip.swing1Limit = limit;
		yield return null;
		// With high twist and swing1 both at 0, each knee can only bend through the low twist
		// range of -80 to 0 degrees.
		limit = leftKnee.lowTwistLimit;
		limit.limit = -80f;
		leftKnee.lowTwistLimit = limit;
		limit = leftKnee.highTwistLimit;
		limit.limit = 0f;
		leftKnee.highTwistLimit = limit;
		limit = leftKnee.swing1Limit;
		limit.limit = 0f;
		leftKnee.swing1Limit = limit;
		yield return null;
		limit = rightKnee.lowTwistLimit;
		limit.limit = -80f;
		rightKnee.lowTwistLimit = limit;
		limit = rightKnee.highTwistLimit;
		limit.limit = 0f;
		rightKnee.highTwistLimit = limit;
		limit = rightKnee.swing1Limit;
		limit.limit = 0f;
		rightKnee.swing1Limit = limit;
		yield return null;
	}
}
