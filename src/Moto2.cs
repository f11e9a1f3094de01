/*
 * Drives a physics motorcycle in Unity. Each FixedUpdate gathers throttle, brake and lean into the
 * shared static fields from touch rectangles, device tilt, keyboard axes or gamepad buttons, then
 * spins or stops the wheels. Update reads those statics and the rear wheel's spin to switch engine
 * sound clips. While both wheels are airborne it also tracks the body's z rotation through quarter
 * turns to count flips and launch fireworks. Start must run first: it lays out the touch
 * rectangles in virtual GUI units, converts them to pixels and caches the components the other
 * methods use.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Moto2 : MonoBehaviour {

	public Rigidbody rearWheel;
	public Rigidbody frontWheel;
	public Rigidbody raider;
	public float counterTorque;
	public Transform riderCenterOfMass;
	public Transform centerOfMass;
	public ParticleEmitter smokeEmmiter;
	/// <summary>
	/// Full flips completed in the current airborne stretch. Update increments it for each
	/// completed rotation and zeroes it when either wheel is no longer in the air.
	/// </summary>
	public int flipCounter;
	public Texture2D buttonImg;
	public Texture2D buttonUp;
	public Texture2D buttonDown;
	public Texture2D buttonLeft;
	public Texture2D buttonRight;
	public Texture2D holeImg;
	public Texture2D holeHorzImg;
	public Texture2D stickImg;
	public Texture2D iconReverse;
	public Texture2D iconForward;
	public Texture2D iconLeanback;
	public Texture2D iconLeanfront;
	public AudioClip sndStartBike;
	public AudioClip sndRunningBike;
	public AudioClip sndFadeBike;
	public float expFactor;
	/// <summary>
	/// Each spawned firework is picked at random from these prefabs. Every prefab must carry a
	/// FireworkControl component, because Update casts the GetComponent result and writes its
	/// timeLimit.
	/// </summary>
	public Transform[] fireworks;
	public GUISkin skinempty;
	[System.NonSerialized]
	public static bool isFrontOnAir;
	[System.NonSerialized]
	public static bool isRearOnAir;
	[System.NonSerialized]
	public static bool frontPopped;
	[System.NonSerialized]
	public static bool rearPopped;
	[System.NonSerialized]
	public static Quaternion frontRot;
	[System.NonSerialized]
	public static Quaternion rearRot;
	[System.NonSerialized]
	public static float motorInput;
	[System.NonSerialized]
	public static float balance;
	[System.NonSerialized]
	public static float brake;
	[System.NonSerialized]
	public static bool zoom;
	[System.NonSerialized]
	public static Rigidbody[] dinamicObjs;
	[System.NonSerialized]
	public static bool engineOn;
	private Vector3 forceVect;
	private Vector3 rotAxis;
	private float prevRightLeft;
	private float starttime;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	/// <summary>
	/// Engine sound state: 0 before any sound, 1 silent, 2 playing the start clip, 3 playing the
	/// running clip, -1 playing the fade clip.
	/// </summary>
	private int engineState;
	private float startingTime;
	private float sndStartTime;
	private float timerLimit;
	private float offsetTime;
	private Transform endGoal;
	private bool isInGame;
	private AudioSource myAudio;
	private float myAngle;
	/// <summary>
	/// The body's z angle from the previous Update, compared with the current angle to tell which
	/// way the bike is turning.
	/// </summary>
	private float prevAngle;
	/// <summary>
	/// Flip progress: 0 none, 1 first threshold passed, 2 second passed. flipType records the
	/// direction (1 for a rising angle, 2 for a falling one), so stages from opposite directions
	/// never combine.
	/// </summary>
	private int state;
	private int flipType;
	private int i;
	private Transform tempFW;
	private int fireworkIndex;
	private int fireworksLimit = 10;
	private Vector3 fireworkPos;
	private Vector2 newPosition;
	private int tempRnd;
	/// <summary>
	/// Distance in world units beyond which a resting prop is made kinematic.
	/// </summary>
	private int distlimit = 500;
	private Rect leftRect;
	private Rect rightRect;
	private Rect middleRect;
	private Rect resetRect;
	private Rect ejectRect;
	/// <summary>
	/// Button edge length in virtual GUI units, where the screen is GUISettingss.widthLimit units
	/// wide.
	/// </summary>
	private int buttonsize = 180;
	/// <summary>
	/// Pixel coordinate of each control rectangle's middle: along x for horizontal layouts, along y
	/// for vertical ones. Touches are classified by which side of it they fall on.
	/// </summary>
	private int leftCenter;
	private int rightCenter;
	private int middleCenter;
	/// <summary>
	/// Index of the touch currently holding each control, or -1 when free. It is used to release
	/// the control when that touch ends.
	/// </summary>
	private int leftID;
	private int rightID;
	private int middleID;
	private int resetID;
	private int ejectID;
	private int offset;

	public virtual void LateUpdate () 
	{
		// Nothing is frozen or woken during the first 30 seconds after Start, or when fastRender
		// is off.
		if (Time.time > starttime + 30 && GUISettingss.fastRender && dinamicObjs != null)
		{
			foreach (Rigidbody body in dinamicObjs)
			{
				if (!body)
					continue;
				
				// && binds tighter than ||, so this skips bodies whose parent name contains Bar
				// but not Barrel, plus any whose parent name contains Container. Each listed body
				// must have a parent, since parent.name is read.
				if (body.transform.parent.name.Contains("Bar") && !body.transform.parent.name.Contains("Barrel") || body.transform.parent.name.Contains("Container"))
					continue;
				
				Vector3 radious = transform.position - body.transform.position;
				
				// Far bodies are frozen only once nearly still (speed and spin both under 2), so a
				// moving prop keeps its motion. Near bodies that were frozen get physics and
				// gravity back.
				if (radious.magnitude > distlimit)
				{
					if (!body.isKinematic && body.velocity.magnitude < 2 && body.angularVelocity.magnitude < 2)
						body.isKinematic = true;
				}
				else if (body.isKinematic)
				{
					body.isKinematic = false;
					body.useGravity = true;
				}
			}
		}
	}

	public virtual void Start () 
	{
		if (GUISettingss.accelControl)
			balance = -(Mathf.Clamp(Mathf.Lerp(balance, -Input.acceleration.x*180, Time.deltaTime*80), -80, 80) / 80);

		offset = 0;
		if (!GUIAbout.unlocked)
			offset = 0;

		engineOn = true;
		balance = 0;
		starttime = Time.time;
		zoom = false;
		
		// Horizontal layout makes each side control two buttons wide and one tall; vertical layout
		// makes it one wide and two tall. Both sit at y = offset, and since touch positions count
		// y from the bottom, that is the screen's bottom edge.
		if (GUISettingss.horizControls)
		{
			leftID = -1;
			leftRect.x = 0;
			leftRect.y = offset;
			leftRect.width = buttonsize*2;
			leftRect.height = buttonsize;
			
			rightID = -1;
			rightRect.x = GUISettingss.widthLimit - buttonsize*2;
			rightRect.y = offset;
			rightRect.width = buttonsize*2;
			rightRect.height = buttonsize;
		}
		else
		{
			leftID = -1;
			leftRect.x = 0;
			leftRect.y = offset;
			leftRect.width = buttonsize;
			leftRect.height = buttonsize*2;
			
			rightID = -1;
			rightRect.x = GUISettingss.widthLimit - buttonsize;
			rightRect.y = offset;
			rightRect.width = buttonsize;
			rightRect.height = buttonsize*2;
		}
		
		middleID = -1;
		// The middle rectangle is centered horizontally; for example, with widthLimit 960 and
		// buttonsize 180 its x is 480 - 90 = 390.
		middleRect.x = GUISettingss.widthLimit*0.5f - buttonsize*0.5f;
		middleRect.y = offset;
		middleRect.width = buttonsize;
		middleRect.height = buttonsize*2;
		
		resetID = -1;
		resetRect.x = GUISettingss.widthLimit - buttonsize;
		// Screen.height*widthLimit/Screen.width is the screen height in virtual units, computed in
		// integer arithmetic. Subtracting one button puts reset and eject at the top corners in
		// touch space, where y grows upward.
		resetRect.y = Screen.height*GUISettingss.widthLimit/Screen.width - buttonsize;
		resetRect.width = buttonsize;
		resetRect.height = buttonsize;
		
		ejectID = -1;
		ejectRect.x = 0;
		ejectRect.y = Screen.height*GUISettingss.widthLimit/Screen.width - buttonsize;
		ejectRect.width = buttonsize;
		ejectRect.height = buttonsize;

		frontPopped = false;
		rearPopped = false;
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		rotAxis = -myTransform.forward;
		// Both centers of mass come from the marker transforms' local positions, so moving those
		// children in the scene retunes the handling.
		raider.centerOfMass = riderCenterOfMass.localPosition;
		myRigidbody.centerOfMass = centerOfMass.localPosition;
		// With this cap, the start-clip offset Update computes, length*|ω|*0.08, stays at most 0.8
		// of the clip.
		rearWheel.maxAngularVelocity = 10;
		frontWheel.maxAngularVelocity = 10;
		myAudio = GetComponent<AudioSource>();
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		// GameObject.Find returns null when no EndGoal/End2 exists, and reading .transform then
		// throws. FixedUpdate compares the bike's x with this goal to end the run.
		endGoal = GameObject.Find("EndGoal/End2").transform;
		Component[] joints = gameObject.GetComponents(typeof(ConfigurableJoint));
		
		foreach (ConfigurableJoint joint in joints)
		{
			if (joint != null)
			{
				// Joints tied to bodies whose names contain DER or IZQ become unbreakable. The
				// rest keep their break limits and can fire OnJointBreak. Every joint needs a
				// connectedBody, because its name is read here.
				if (joint.connectedBody.name.IndexOf("DER") > -1 || joint.connectedBody.name.IndexOf("IZQ") > -1)
				{
					joint.breakForce = Mathf.Infinity;
					joint.breakTorque = Mathf.Infinity;
				}
			}
		}
		
		// Flip tracking and fireworks in Update run only in the scene named Game.
		isInGame = Application.loadedLevelName.Equals("Game");
		
		// This matrix scales virtual units to pixels uniformly by Screen.width / widthLimit. For
		// example, widthLimit 960 on a 1920-pixel screen gives a factor of 2, so a 180-unit button
		// becomes 360 pixels. The rotation is zero degrees, so only the scale has any effect.
		Matrix4x4 guiMatrix = Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f * Screen.width / GUISettingss.widthLimit, 1.0f * Screen.width / GUISettingss.widthLimit, 1));
		leftRect = TransformRect(guiMatrix, leftRect);
		rightRect = TransformRect(guiMatrix, rightRect);
		middleRect = TransformRect(guiMatrix, middleRect);
		resetRect = TransformRect(guiMatrix, resetRect);
		ejectRect = TransformRect(guiMatrix, ejectRect);
		
		// Centers are taken after scaling, so they share the pixel space of touch positions.
		if (GUISettingss.horizControls)
		{
			leftCenter = (int) (leftRect.x + leftRect.width/2);
			rightCenter = (int) (rightRect.x + rightRect.width/2);
		}
		else
		{
			leftCenter = (int) (leftRect.y + leftRect.height/2);
			rightCenter = (int) (rightRect.y + rightRect.height/2);
		}
		
		middleCenter = (int) (middleRect.y + middleRect.height/2);
	}

	/// <summary>
	/// Maps a rectangle by transforming its corner and, separately, its size as if it were a point.
	/// With Start's scale-only matrix, both steps reduce to multiplying by the factor: (0, 0, 360,
	/// 180) at factor 2 becomes (0, 0, 720, 360).
	/// </summary>
	public virtual Rect TransformRect (Matrix4x4 tMatrix, Rect tRect) 
	{
		Rect result = new Rect();
		Vector3 temp;
		
		temp = tMatrix.MultiplyPoint3x4(new Vector3(tRect.x, tRect.y, 1));
		result.x = temp.x;
		result.y = temp.y;
		
		temp = tMatrix.MultiplyPoint3x4(new Vector3(tRect.width, tRect.height, 1));
		result.width = temp.x;
		result.height = temp.y;
		
		return result;
	}

	/// <summary>
	/// Only draws images; it reads no input, because FixedUpdate tests touches directly against the
	/// rectangles built in Start.
	/// </summary>
	public virtual void OnGUI ()
	{
		if (GUISettingss.showControls && GUISettingss.isPlayStarted && !GUISettingss.PS3)
		{
			// This is the same scale Start used, so images drawn in virtual units line up with the
			// pixel rectangles used for touches.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f * Screen.width / GUISettingss.widthLimit, 1.0f * Screen.width / GUISettingss.widthLimit, 1));
			int width = GUISettingss.widthLimit;
			int screenWidth = Screen.width;

			GUI.skin = skinempty;

			// Every image is anchored to the bottom of the virtual screen, minus offset.
			// invertControls puts the throttle buttons (reverse and forward icons) on the left and
			// the lean control on the right, and the default does the reverse. With accelControl
			// on, the lean control is not drawn.
			if (GUISettingss.horizControls)
			{
				if (GUISettingss.analogControl)
				{
					if (GUISettingss.invertControls)
					{
						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize*2, buttonsize), holeHorzImg);
							// Stick x follows balance across the two-button hole. With buttonsize
							// 180, balance -1 puts the stick at the hole's left edge, 0 at +90 and
							// 1 at +180, where its right edge meets the hole's end.
							GUI.Label(new Rect(width - buttonsize*2 + balance*buttonsize*0.5f + buttonsize*0.5f, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), stickImg);
						}
						
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonLeft);
						GUI.Label(new Rect(buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonRight);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconReverse);
						GUI.Label(new Rect(buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
					}
					else
					{
						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize*2, buttonsize), holeHorzImg);
							GUI.Label(new Rect(balance*buttonsize*0.5f + buttonsize*0.5f, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), stickImg);
						}

						GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonLeft);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonRight);
						GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconReverse);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
					}
				}
				else
				{
					// Digital layouts draw lean as two buttons with lean-back and lean-front icons
					// instead of a hole and stick.
					if (GUISettingss.invertControls)
					{
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonLeft);
						GUI.Label(new Rect(buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonRight);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconReverse);
						GUI.Label(new Rect(buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);

						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonLeft);
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonRight);
							GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconLeanback);
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconLeanfront);
						}
					}
					else
					{
						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonLeft);
							GUI.Label(new Rect(buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonRight);
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconLeanback);
							GUI.Label(new Rect(buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconLeanfront);
						}

						GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonLeft);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonRight);
						GUI.Label(new Rect(width - buttonsize*2, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconReverse);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
					}
				}
			}
			else
			{
				if (GUISettingss.analogControl)
				{
					if (GUISettingss.invertControls)
					{
						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize*2), holeImg);
							// In the vertical hole, balance 0 centers the stick. Balance 1 lifts
							// it by half a button to the top, and -1 drops it to the bottom.
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*1.5f - offset - balance*buttonsize*0.5f, buttonsize, buttonsize), stickImg);
						}

						// In vertical layouts forward sits on the lower button and reverse on the
						// upper one. This matches FixedUpdate, where a touch above the center
						// decrements motorInput.
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonDown);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), buttonUp);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), iconReverse);
					}
					else
					{
						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize*2), holeImg);
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*1.5f - offset - balance*buttonsize*0.5f, buttonsize, buttonsize), stickImg);
						}
						
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonDown);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), buttonUp);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), iconReverse);
					}
				}
				else
				{
					if (GUISettingss.invertControls)
					{
						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonDown);
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), buttonUp);
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconLeanback);
							GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), iconLeanfront);
						}

						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonDown);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), buttonUp);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
						GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), iconReverse);
					}
					else
					{
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonDown);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), buttonUp);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconForward);
						GUI.Label(new Rect(width - buttonsize, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), iconReverse);

						if (!GUISettingss.accelControl)
						{
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), buttonDown);
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), buttonUp);
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize - offset, buttonsize, buttonsize), iconLeanback);
							GUI.Label(new Rect(0, Screen.height*GUISettingss.widthLimit/screenWidth - buttonsize*2 - offset, buttonsize, buttonsize), iconLeanfront);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates engine sound and flip counting each frame, reading the inputs that FixedUpdate
	/// stored in the statics.
	/// </summary>
	public virtual void Update () 
	{
		// Before the camera is ready, or after the finish, sound and smoke stop and nothing else
		// in this method runs.
		if (!GUISettingss.isCameraReady || GUISettingss.isEndReached)
		{
			if (GUISettingss.isEndReached)
			{
				if (myAudio.isPlaying)
					smokeEmmiter.emit = false;
			}
			
			myAudio.Stop();
			smokeEmmiter.emit = false;
			return;
		}
		
		if (!engineOn)
		{
			myAudio.Stop();
			engineState = 1;
		}
		else if (Mathf.Sign(motorInput) == Mathf.Sign(rearWheel.angularVelocity.z) || motorInput == 0 || brake != 0)
		{
			if (engineState != 1)
			{
				if (engineState > 1)
				{
					// The slower the wheel, the later the fade starts into its clip. At |ω| = 5
					// the offset is 0.25 of the clip; from 7.5 up the result is negative and is
					// clamped to the start.
					sndStartTime = sndFadeBike.length * (0.75f - Mathf.Abs(rearWheel.angularVelocity.z) * 0.1f);
					
					if (sndStartTime < 0)
						sndStartTime = 0;
					
					engineState = -1;
					myAudio.clip = sndFadeBike;
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
					myAudio.time = sndStartTime;
				}
				else if (engineState == 0 || (engineState < 0 && myAudio.time >= sndFadeBike.length*0.9f))
				{
					engineState = 1;
					offsetTime = Time.time;
					timerLimit = UnityEngine.Random.Range(2.5f, 6);
					myAudio.Stop();
				}
			}
		}
		else if (brake == 0)
		{
			if (engineState < 2)
			{
				myAudio.clip = sndStartBike;
				engineState = 2;
				myAudio.volume = GUISettingss.volumeFX;
				myAudio.Play();
				startingTime = Time.time;
				// The start clip is entered partway, in proportion to spin: |ω| = 5 gives 0.4 of
				// its length.
				sndStartTime = sndStartBike.length * Mathf.Abs(rearWheel.angularVelocity.z)*0.08f;
				myAudio.time = sndStartTime;
			}
			else if (engineState == 2 && myAudio.time >= sndStartBike.length*0.9f)
			{
				myAudio.clip = sndRunningBike;
				engineState = 3;
				myAudio.volume = GUISettingss.volumeFX;
				myAudio.Play();
			}
		}
		
		// Smoke is switched off every frame; this class never turns it on.
		smokeEmmiter.emit = false;

		if (!isInGame)
			return;

		// Flip tracking needs both wheels off the ground. Any other case resets progress and
		// flipCounter.
		if (isFrontOnAir && isRearOnAir)
		{
			// Direction requires both the angle change since the last frame and the body's angular
			// velocity to agree. On the frame where eulerAngles.z wraps between near 360 and near
			// 0, neither branch matches and nothing changes.
			if (prevAngle < myTransform.rotation.eulerAngles.z && myRigidbody.angularVelocity.z > 0)
			{
				// Each stage advances only from the one before it, so a rising angle must pass 90,
				// then 180, then 270 in that order to count one flip.
				if (myTransform.rotation.eulerAngles.z >= 90 && myTransform.rotation.eulerAngles.z < 180 && state == 0) 
				{
					state = 1;
					flipType = 1;
				}
				else if (myTransform.rotation.eulerAngles.z >= 180 && myTransform.rotation.eulerAngles.z < 270 && state == 1 && (flipType == 1)) 
					state = 2;
				else if (myTransform.rotation.eulerAngles.z >= 270 && state == 2 && flipType == 1) 
				{
					state = 0;
					flipCounter++;
					
					// Spawns fireworksLimit (10) fireworks around the point the bike would reach
					// in 5 seconds at its current velocity. Each is offset within a random radius
					// of 100 to 199 units and pushed 150 units along z. Each gets a timeLimit of 1
					// to 6, because integer Random.Range excludes its maximum.
					for (i = 0; i < fireworksLimit; i++)
					{
						fireworkIndex = UnityEngine.Random.Range(0, fireworks.Length);
						tempRnd = UnityEngine.Random.Range(1, 7);
						newPosition = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(100, 200);
						fireworkPos = myRigidbody.position + myRigidbody.velocity * 5 + new Vector3(newPosition.x, newPosition.y, 150);
						tempFW = (Transform) UnityEngine.Object.Instantiate(fireworks[fireworkIndex], fireworkPos, Quaternion.identity);
						((FireworkControl)tempFW.GetComponent(typeof(FireworkControl))).timeLimit = tempRnd;
					}
				}
			}
			else if (prevAngle > myTransform.rotation.eulerAngles.z && myRigidbody.angularVelocity.z < 0)
			{
				// A falling angle mirrors the case above: below 270, then at or below 180, then at
				// or below 90 completes the flip.
				if (myTransform.rotation.eulerAngles.z <= 270 && myTransform.rotation.eulerAngles.z > 180 && state == 0)
				{
					state = 1;
					flipType = 2;
				}
				else if (myTransform.rotation.eulerAngles.z <= 180 && myTransform.rotation.eulerAngles.z > 90 && state == 1 && (flipType == 2)) 
					state = 2;
				else if (myTransform.rotation.eulerAngles.z <= 90 && state == 2 && flipType == 2) 
				{
					state = 0;
					flipCounter++;
					
					for (i = 0; i < fireworksLimit; i++)
					{
						fireworkIndex = UnityEngine.Random.Range(0, fireworks.Length);
						tempRnd = UnityEngine.Random.Range(1, 7);
						newPosition = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(100, 200);
						fireworkPos = myRigidbody.position + myRigidbody.velocity * 5 + new Vector3(newPosition.x, newPosition.y, 150);
						tempFW = (Transform)UnityEngine.Object.Instantiate(fireworks[fireworkIndex], fireworkPos, Quaternion.identity);
						((FireworkControl)tempFW.GetComponent(typeof(FireworkControl))).timeLimit = tempRnd;
					}
				}
			}
		}
		else
		{
			state = 0;
			flipCounter = 0;
			flipType = 0;
			fireworkPos = Vector3.zero;
		}
		
		// Stored every frame, even while grounded, so the first airborne frame compares against a
		// current angle.
		prevAngle = myTransform.rotation.eulerAngles.z;
	}

	/// <summary>
	/// Halts the rear wheel, pins it kinematic and silences the engine. Nothing in this class sets
	/// the wheel back to dynamic.
	/// </summary>
	public virtual void StopAudio () 
	{
		rearWheel.angularVelocity = Vector3.zero;
		rearWheel.isKinematic = true;
		myAudio.Stop();
	}

	/// <summary>
	/// Builds this step's inputs and applies them to the wheels. The early returns keep the bike
	/// frozen before the camera is ready, and leave its physics untouched at the finish and during
	/// replay.
	/// </summary>
	public virtual void FixedUpdate () 
	{
		// Repeatedly scales body spin by 0.9 until its magnitude is at most 0.8: for example 1.0
		// becomes 0.9, then 0.81, then 0.729, and the loop stops.
		while (myRigidbody.angularVelocity.magnitude > 0.8f)
			myRigidbody.angularVelocity = myRigidbody.angularVelocity * 0.9f;
		
		if (GUISettingss.isPilotCrashed)
		{
			// After a crash the body's center of mass moves to a fixed far offset and lean is
			// zeroed. Inputs read later in this step can still set balance again.
			myRigidbody.centerOfMass = new Vector3(-10, 40, 0);
			balance = 0;
		}
		
		if (!GUISettingss.isCameraReady && !GUISettingss.isOnReplay)
		{
			myRigidbody.isKinematic = true;
			return;
		}
		else if (GUISettingss.isEndReached)
		{
			return;
		}
		
		if (GUISettingss.isOnReplay)
			return;

		if (myRigidbody.isKinematic)
			myRigidbody.isKinematic = false;
		// Crossing the end goal's x sets the finish flag, which makes this method and Update
		// return early from their next calls on.
		if (myTransform.position.x >= endGoal.position.x)
			GUISettingss.isEndReached = true;

		// All three inputs start at zero each step and are rebuilt from whatever is held now; zoom
		// is not reset here.
		brake = 0;
		motorInput = 0;
		balance = 0;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (GUISettingss.accelControl)
			{
				// Since balance was just zeroed, the Lerp yields 0.9*(3x+1.5) for LandscapeLeft: x
				// = -0.5 gives 0, and x = 0 gives 1.35, clamped to 1. LandscapeRight negates x,
				// and other orientations leave lean at zero.
				if (Screen.orientation == ScreenOrientation.LandscapeLeft)
					balance = Mathf.Clamp(Mathf.Lerp(balance, Input.acceleration.x * 3 + 1.5f, 0.9f), -1, 1);
				else if (Screen.orientation == ScreenOrientation.LandscapeRight)
					balance = Mathf.Clamp(Mathf.Lerp(balance, -Input.acceleration.x * 3 + 1.5f, 0.9f), -1, 1);
			}

			int touches = Input.touchCount;
			
			if (touches > 0)
			{
				// Each touch is tested against every rectangle. Each throttle touch adds or
				// subtracts 1, so two fingers on forward sum to 2 before the clamp below.
				for (int i = 0; i < touches; i++)
				{
					Touch ctouch = Input.GetTouch(i);
					
					if (!GUISettingss.isPilotCrashed && leftRect.Contains(ctouch.position) && (ctouch.phase == TouchPhase.Began || ctouch.phase == TouchPhase.Moved || ctouch.phase == TouchPhase.Stationary))
					{
						// With invertControls the left rectangle is throttle. Otherwise it is
						// lean, unless tilt is supplying lean.
						leftID = i;
						
						if (GUISettingss.horizControls)
						{
							if (GUISettingss.invertControls)
							{
								if (ctouch.position.x < leftCenter)
									motorInput--;
								else
									motorInput++;
							}
							else if (!GUISettingss.accelControl)
							{
								if (GUISettingss.analogControl)
									balance = Mathf.Clamp((ctouch.position.x - leftCenter) / (leftRect.width * 0.25f), -1f, 1f);
								else if (ctouch.position.x > leftCenter)
									balance = 1;
								else
									balance = -1;
							}
						}
						else
						{
							if (GUISettingss.invertControls)
							{
								// The upper half reverses and the lower half drives forward.
								if (ctouch.position.y > leftCenter)
									motorInput--;
								else
									motorInput++;
							}
							else if (!GUISettingss.accelControl)
							{
								if (GUISettingss.analogControl)
									balance = Mathf.Clamp((ctouch.position.y - leftCenter) / (leftRect.height * 0.25f), -1f, 1f);
								else if (ctouch.position.y > leftCenter)
									balance = 1;
								else
									balance = -1;
							}
						}
					}
					
					// Mirror of the left rectangle: here invertControls means lean and the default
					// means throttle.
					if (!GUISettingss.isPilotCrashed && rightRect.Contains(ctouch.position) && (ctouch.phase == TouchPhase.Began || ctouch.phase == TouchPhase.Moved || ctouch.phase == TouchPhase.Stationary))
					{
						rightID = i;
						
						if (GUISettingss.horizControls)
						{
							if (GUISettingss.invertControls)
							{
								if (!GUISettingss.accelControl)
								{
									if (GUISettingss.analogControl)
										balance = Mathf.Clamp((ctouch.position.x - rightCenter) / (rightRect.width * 0.25f), -1f, 1f);
									else if (ctouch.position.x > rightCenter)
										balance = 1;
									else
										balance = -1;
								}
							}
							else if (ctouch.position.x < rightCenter)
								motorInput--;
							else
								motorInput++;
						}
						else
						{
							if (GUISettingss.invertControls)
							{
								if (!GUISettingss.accelControl)
								{
									if (GUISettingss.analogControl)
										balance = Mathf.Clamp((ctouch.position.y - rightCenter) / (rightRect.height * 0.25f), -1f, 1f);
									else if (ctouch.position.y > rightCenter)
										balance = 1;
									else
										balance = -1;
								}
							}
							else if (ctouch.position.y > rightCenter)
								motorInput--;
							else
								motorInput++;
						}
					}
					
					if (middleRect.Contains(ctouch.position) && (ctouch.phase == TouchPhase.Began || ctouch.phase == TouchPhase.Moved || ctouch.phase == TouchPhase.Stationary))
					{
						middleID = i;
						
						// The lower half of the middle rectangle brakes; the upper half zooms.
						if (ctouch.position.y < middleCenter)
							brake = 1.0f;
						else
							zoom = true;
					}
					
					if (resetRect.Contains(ctouch.position) && (ctouch.phase == TouchPhase.Began || ctouch.phase == TouchPhase.Moved || ctouch.phase == TouchPhase.Stationary))
					{
						resetID = i;
						// Both restart flags are set on every step that this touch stays inside
						// the reset rectangle.
						LevelControl.restart = true;
						GUIEditor.restart = true;
					}
					
					if (!GUISettingss.isPilotCrashed && ejectRect.Contains(ctouch.position) && (ctouch.phase == TouchPhase.Began || ctouch.phase == TouchPhase.Moved || ctouch.phase == TouchPhase.Stationary))
					{
						ejectID = i;
						// Ejection is requested through RiderAnimControl's static flag.
						RiderAnimControl.eject = true;
					}
					
					// A finger moving inside a side rectangle takes over that rectangle's ID, so
					// analog lean follows that finger. Only the side that acts as lean under the
					// current invertControls setting is read here.
					if (!GUISettingss.isPilotCrashed && !GUISettingss.accelControl && GUISettingss.analogControl && ctouch.phase == TouchPhase.Moved)
					{
						if (leftRect.Contains(ctouch.position))
							leftID = i;
						
						if (rightRect.Contains(ctouch.position))
							rightID = i;
						
						if (GUISettingss.horizControls)
						{
							if (!GUISettingss.invertControls && i == leftID)
								balance = Mathf.Clamp((ctouch.position.x - leftCenter) / (leftRect.width * 0.25f), -1f, 1f);
							
							if (GUISettingss.invertControls && i == rightID)
								balance = Mathf.Clamp((ctouch.position.x - rightCenter) / (rightRect.width * 0.25f), -1f, 1f);
						}
						else
						{
							if (!GUISettingss.invertControls && i == leftID)
								balance = Mathf.Clamp((ctouch.position.y - leftCenter) / (leftRect.height * 0.25f), -1f, 1f);
							
							if (GUISettingss.invertControls && i == rightID)
								balance = Mathf.Clamp((ctouch.position.y - rightCenter) / (rightRect.height * 0.25f), -1f, 1f);
						}
					}
					
					// An ended or canceled touch releases whatever control it held and clears that
					// control's value.
					if (ctouch.phase == TouchPhase.Canceled || ctouch.phase == TouchPhase.Ended)
					{
						if (i == leftID)
						{
							leftID = -1;
							
							if (GUISettingss.invertControls)
								motorInput = 0.0f;
							else if (!GUISettingss.accelControl)
								balance = 0.0f;
						}
						
						if (i == rightID)
						{
							rightID = -1;
							
							if (GUISettingss.invertControls)
							{
								if (!GUISettingss.accelControl)
									balance = 0.0f;
							}
							else
								motorInput = 0.0f;
						}
						
						if (i == middleID)
						{
							brake = 0;
							middleID = -1;
							zoom = false;
						}
						
						if (i == resetID)
							resetID = -1;
						
						if (i == ejectID)
							ejectID = -1;
					}
				}
			}
			else
			{
				// With no touches, every control ID is released and zoom is cleared.
				leftID = -1;
				rightID = -1;
				middleID = -1;
				zoom = false;
			}
		}
		else
		{
			// Off mobile, inputs come from Unity's named input axes, and the touch rectangles are
			// ignored.
			motorInput = Input.GetAxis("Acceleration");
			balance = Input.GetAxis("Body Lean");
			brake = Input.GetAxis("Brake");
		}

		// Gamepad buttons from InputManager add to whatever touch or axis input produced. Holding
		// A or B hides the on-screen controls.
		if (InputManager.GetButton("B", 1) || InputManager.GetButton("A", 1))
			GUISettingss.showControls = false;

		// classicControl decides which of A and B brakes and which throttles.
		if (GUISettingss.classicControl)
		{
			if (InputManager.GetButton("B", 1))
				brake = 1f;

			if (InputManager.GetButton("A", 1))
				motorInput = motorInput + 1;
		}
		else
		{
			if (InputManager.GetButton("A", 1))
				brake = 1f;

			if (InputManager.GetButton("B", 1))
				motorInput = motorInput + 1;
		}

		if (InputManager.GetButton("SRB", 1))
			motorInput = motorInput + 1;

		if (InputManager.GetButton("X", 1))
			motorInput = motorInput - 1;

		if (InputManager.GetButton("SLB", 1))
			motorInput = motorInput - 1;

		if (InputManager.GetButton("DPL", 1))
			balance = balance - 1;

		if (InputManager.GetButton("DPR", 1))
			balance = balance + 1;

		if (InputManager.GetButton("DPU", 1))
			balance = balance + 1;

		if (InputManager.GetButton("DPD", 1))
			balance = balance - 1;

		if (InputManager.GetButton("SLT", 1))
			balance = balance - 1;

		if (InputManager.GetButton("SRT", 1))
			balance = balance + 1;

		if (InputManager.GetAxis("LX", 1) > 0.5f)
			balance = balance + 1;

		if (InputManager.GetAxis("LY", 1) > 0.5f)
			balance = balance + 1;

		if (InputManager.GetAxis("LX", 1) < -0.5f)
			balance = balance - 1;

		if (InputManager.GetAxis("LY", 1) < -0.5f)
			balance = balance - 1;

		// Throttle and brake are clamped after all sources are summed, so opposite inputs, such as
		// forward plus X, cancel to 0.
		motorInput = Mathf.Clamp(motorInput, -1f, 1f);
		brake = Mathf.Clamp(brake, -1f, 1f);

		// Motor torque, 100000 times the throttle about the axis captured in Start, is applied
		// only when not braking and with the engine on.
		if (brake == 0)
		{
			if (engineOn)
				rearWheel.AddTorque(rotAxis.normalized * motorInput * 100000);
		}
		else
		{
			// A VelocityChange torque equal to minus each wheel's current spin cancels that
			// rotation in this step, ignoring the wheel's inertia.
			rearWheel.AddTorque(-rearWheel.angularVelocity, ForceMode.VelocityChange);
			frontWheel.AddTorque(-frontWheel.angularVelocity, ForceMode.VelocityChange);
		}

		forceVect = myTransform.right;
		forceVect.z = 0;

		prevRightLeft = balance;
	}

	/// <summary>
	/// Unity calls this when a joint on this object breaks; only joints left breakable in Start can
	/// trigger it.
	/// </summary>
	public virtual void OnJointBreak (float breakForce) 
	{
		if (GUISettingss.isOnReplay)
			return;

		// Only the first break marks the rider as crashed and launches the rider with an impulse
		// along the bike's up plus right. Later breaks find isCrashed already set and add nothing.
		// The rider's parent must carry a RiderAnimControl.
		if (!((RiderAnimControl)raider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl))).isCrashed)
		{
			((RiderAnimControl)raider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl))).isCrashed = true;
			raider.AddForce((myTransform.up+myTransform.right)*2000, ForceMode.Impulse);
		}
	}
}
