/*
 * Drives one placeable track piece: it drags the piece with the mouse or a gamepad cursor, clamps
 * it to the play bounds, snaps it onto the track or a grid, and toggles whether its obstacle is
 * physics-driven. Awake caches child transforms, the rest pose and terrain materials. Update and
 * the mouse callbacks route input into MoveObject while dragging and into ReleaseObject on let-go.
 * State shared with other code lives in GUISettingss (selection list, limits, track points, play
 * flags) and in the static moving/movex/movey used to move a whole selection. Connecting pieces
 * and mills keep their persistent settings in gameObject.name as '*'-separated fields, which
 * ReleaseObject writes and Start parses back.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class TrackElementControl : MonoBehaviour
{
	/// <summary>
	/// While true, Update drags the piece each frame as long as the button is held. On the first
	/// frame the button is up it releases the piece and clears this flag.
	/// </summary>
	public bool isCreated = true;
	/// <summary>
	/// When true, Update hands the obstacle's rigidbody to physics with gravity. ChangeBehavior
	/// flips it.
	/// </summary>
	public bool isDynamic = true;
	public bool isForeverStatic;
	public bool isForeverDynamic;
	/// <summary>
	/// Added to GUISettingss.currentTotalWeight once per instance in Awake.
	/// </summary>
	public int obstacleWeight = 1;
	public bool canRotatePiece = true;
	/// <summary>
	/// Marks one end of a two-ended piece. Its position is kept within a ring around the other end,
	/// which is either childGO or parentGO.
	/// </summary>
	public bool isConnecting;
	public bool needsReadjust;
	public bool hasBehaviors;
	public int behaviorMode;
	/// <summary>
	/// Limits tilt to the 45..315 degree band through AddRotation's guard and MoveObject's clamp.
	/// </summary>
	public bool only45;
	/// <summary>
	/// Radius limits, in world units, between a connecting piece and its partner end.
	/// </summary>
	public float circleDistanceMin;
	public float circleDistanceMax;
	/// <summary>
	/// Two ray origins, indexes 0 and 1, cast along their right axes by MoveObject against
	/// layerMask.
	/// </summary>
	public Transform[] casters;
	public BridgeBuilder builder;
	private GameObject parentGO;
	private GameObject childGO;
	/// <summary>
	/// Screen position of the piece. Its z is reused as the depth when converting the cursor to
	/// world space.
	/// </summary>
	private Vector3 screenSpace;
	private Vector3 pointVect;
	/// <summary>
	/// Grab offset between the cursor's world point and the piece. It is subtracted while dragging
	/// so the piece does not jump to the cursor.
	/// </summary>
	private Vector3 offsetVect;
	/// <summary>
	/// Last accepted position of a connecting piece, restored when both caster rays hit.
	/// </summary>
	private Vector3 prevPos;
	private bool isSelected = true;
	private Transform innerCube;
	private Transform innerAnchor;
	private Transform innerBase;
	/// <summary>
	/// Rest pose. Update restores it when the obstacle drifts in edit mode, and AddRotation
	/// accumulates rotation into origRot.
	/// </summary>
	private Vector3 origPos;
	private Quaternion origRot;
	private bool isMoving;
	private bool canRotate;
	/// <summary>
	/// Fixed world rotation of (0,90,0) given to the columns so they stay the same whatever the
	/// piece's tilt.
	/// </summary>
	private Quaternion anchorRotations;
	private GameObject iterGameOb;
	private bool isInList;
	private bool isOnAir;
	private Collider[] nearColliders;
	private Transform nearestTransform;
	private Collider closeCollider;
	private bool firstChosen;
	private float myWeight;
	private Transform myObstacle;
	private Vector3 obstacleOrigPos;
	private Quaternion obstacleOrigRot;
	private Transform myTransform;
	private bool isInGame;
	/// <summary>
	/// Cleared after the first ReleaseObject of a connecting start piece. Parented ends start with
	/// it cleared.
	/// </summary>
	private bool isFirstRelease = true;
	/// <summary>
	/// Base name of parentGO before the '*' fields, cached on the first write.
	/// </summary>
	private string parentOrigName;
	/// <summary>
	/// Offset from the partner end. Its magnitude also sets the caster ray length.
	/// </summary>
	private Vector3 vectDist;
	/// <summary>
	/// Spacing unit for connecting-piece distances. Allowed distances are 26.6 + k*52.
	/// </summary>
	private float step = 52f;
	private float steps;
	/// <summary>
	/// Bit 10 set, used for the caster raycasts. layerMask2 has bit 8 set, used for the overlap
	/// search.
	/// </summary>
	private int layerMask;
	private int layerMask2;
	private String[] strArr;
	private bool isGrabbing;
	/// <summary>
	/// True only on the instance that started a group move. That instance publishes movex/movey,
	/// and the other selected instances follow.
	/// </summary>
	private bool mover;
	[NonSerialized]
	public static bool moving;
	[NonSerialized]
	public static int movex;
	[NonSerialized]
	public static int movey;
	/// <summary>
	/// Integer position of this instance when the group move began.
	/// </summary>
	private int anchx;
	private int anchy;
	/// <summary>
	/// Ensures a follower captures anchx/anchy only on the first frame of a group move.
	/// </summary>
	private bool passed;

	public virtual void Awake ()
    {
		// 1024 is 1<<10 and 256 is 1<<8.
		layerMask = 1024;
		layerMask2 = 256;
		// True only in the scene named "Game". There the selection cube is hidden here and
		// destroyed once play starts.
		isInGame = Application.loadedLevelName.Equals ("Game");
		myTransform = transform;
		canRotate = true;
		innerCube = myTransform.Find ("CubeSelect");
		innerAnchor = myTransform.Find ("Anchor");
		origRot = myTransform.rotation;
		origPos = myTransform.position;
		if (isInGame && innerCube)
			innerCube.renderer.active = false;
		myObstacle = myTransform.Find ("Obstacle");
		obstacleOrigPos = myObstacle.localPosition;
		// A tiny random z jitter per instance, kept in the rest position that is restored on every
		// move.
		obstacleOrigPos.z += UnityEngine.Random.Range (-0.01f, 0.01f);
		obstacleOrigRot = myObstacle.localRotation;
		
		int i = 0;
		// Pieces whose name contains none of Rock, Bus, Car, Bridge or Checkpoint take the terrain
		// material on the obstacle, then copy its texture to each ColumnN and its inner Column.
		if (gameObject.name.IndexOf ("Rock") == -1 && gameObject.name.IndexOf ("Bus") == -1 && gameObject.name.IndexOf ("Car") == -1 && !gameObject.name.Contains ("Bridge") && !gameObject.name.Contains ("Checkpoint")) {
			myObstacle.renderer.material = (GameObject.Find ("Terrains")
					.GetComponent (typeof(TerrainControl))
				as TerrainControl)
				.GetMaterial ();
			if (!isForeverDynamic) {
				// Columns are looked up by the names Column1..ColumnN, where N is the anchor's
				// child count, so the children must be named consecutively.
				for (i = 1; i <= innerAnchor.childCount; i++) {
					innerBase = innerAnchor.Find ((("Column" + i)));
					innerBase.renderer.material.mainTexture = myObstacle.renderer.material.mainTexture;
					innerBase.Find ("Column").renderer.material.mainTexture = myObstacle.renderer.material.mainTexture;
				}
			}
		} else if (gameObject.name.Contains ("Bridge")) {
			myObstacle.renderer.material = (GameObject.Find ("Terrains")
					.GetComponent (typeof(TerrainControl))
				as TerrainControl)
				.GetMaterial ();
			for (i = 1; i <= innerAnchor.childCount; i++) {
				innerAnchor.Find ((("Column" + i))).renderer.material.mainTexture = myObstacle.renderer.material.mainTexture;
				myTransform.Find ("Base").renderer.material.mainTexture = myObstacle.renderer.material.mainTexture;
			}
		} else if (!isForeverDynamic) {
			for (i = 1; i <= innerAnchor.childCount; i++) {
				innerBase = innerAnchor.Find ((("Column" + i)));
				innerBase.renderer.material.mainTexture = (GameObject.Find ("Terrains")
						.GetComponent (typeof(TerrainControl))
					as TerrainControl)
					.GetMaterial ().mainTexture;
				innerBase.Find ("Column").renderer.material.mainTexture = (GameObject.Find ("Terrains")
						.GetComponent (typeof(TerrainControl))
					as TerrainControl)
					.GetMaterial ().mainTexture;
			}
		}
		if (myObstacle.Find ("SubObstacle") != null)
			myObstacle.Find ("SubObstacle").renderer.material = (GameObject.Find ("Terrains")
				.GetComponent (typeof(TerrainControl))
			as TerrainControl)
			.GetMaterial ();
		// Both branches give the columns the same fixed rotation. The anchor's own renderer starts
		// hidden.
		if (!isForeverDynamic)
			if (innerAnchor.renderer != null) {
				innerAnchor.renderer.material = (GameObject.Find ("Terrains")
						.GetComponent (typeof(TerrainControl))
					as TerrainControl)
					.GetMaterial ();
				innerAnchor.renderer.enabled = false;
				anchorRotations.eulerAngles = new Vector3 (0, 90, 0);
			} else
				anchorRotations.eulerAngles = new Vector3 (0, 90, 0);
		// Flips isDynamic once. With the default of true, a forever-static piece starts static.
		if (isForeverStatic)
			ChangeBehavior ();
		if (myObstacle.rigidbody) {
			myWeight = myObstacle.rigidbody.mass;
			// Pieces scaled above 90 get 8 times the base mass, matching the two sizes Resize
			// switches between.
			myObstacle.rigidbody.mass = myTransform.localScale.x <= 90 ? myWeight : myWeight * 8;
		}
		GUISettingss.currentTotalWeight += obstacleWeight;
		if (isConnecting) {
			// An unparented connecting piece is the start end. Its endpoint child is placed
			// circleDistanceMin along x. A parented one is the far end: it keeps its parent,
			// starts deselected and has an invisible cube.
			if (myTransform.parent == null) {
				childGO = myTransform.Find ("Ex-Bridge_Out").gameObject;
				Vector3 pos = childGO.transform.position;
				pos.x = myTransform.position.x + circleDistanceMin;
				childGO.transform.position = pos;
			} else {
				parentGO = myTransform.parent.gameObject;
				isSelected = false;
				isFirstRelease = false;
				if (innerCube) {
					Color color = innerCube.renderer.material.color;
					color.a = 0;
					innerCube.renderer.material.color = color;
				}
			}
			// Iterates downward because each reparent shrinks innerAnchor.childCount. The count is
			// read once here, so every ColumnN is moved.
			for (i = innerAnchor.childCount; i >= 1; i--)
				innerAnchor.Find ((("Column" + i))).parent = myTransform;
		}
	}

	public virtual IEnumerator Start ()
    {
		// The two-second wait lets other objects finish their setup before the name is parsed.
		yield return new WaitForSeconds (2f);
		// Splits the name on '*'. For connecting pieces, fields 1..3 hold the partner position and
		// field 4 holds isDown. For example, "Bridge*10*20*0*1" gives (10,20,0) with isDown true.
		String[] strArr = gameObject.name.Split ("*"[0]);
		if (isConnecting && (strArr.Length > 1)) {
			Vector3 value = new Vector3 (UnityBuiltins.parseFloat (strArr [1]), UnityBuiltins.parseFloat (strArr [2]), UnityBuiltins.parseFloat (strArr [3]));
			vectDist = myTransform.position - value;
			builder.isDown = strArr [4] == "1";
			// ReleaseObject runs before the child is moved, so it rewrites the name from the
			// current position. The saved endpoint is then restored and the bridge rebuilt.
			ReleaseObject ();
			childGO.transform.position = value;
			childGO.transform.parent = null;
			builder.ForceBuild ();

		} else if ((strArr.Length > 1) && gameObject.name.StartsWith ("Mill")) {
			// Mill names carry the mode in field 1. Mode 0 is left as is.
			behaviorMode = UnityBuiltins.parseInt (strArr [1]);
			if ((behaviorMode != 0))
				(gameObject.GetComponentInChildren (typeof(MillController))
				as
					MillController)
				.SetMode (behaviorMode);
		}
	}

	public virtual void Update ()
    {
		// Runs before the replay check, so dynamic obstacles are handed to physics even during
		// replay.
		if (myObstacle.rigidbody && myObstacle.rigidbody.isKinematic && isDynamic) {
			myObstacle.rigidbody.isKinematic = false;
			myObstacle.rigidbody.useGravity = true;
		}
		if (GUISettingss.isOnReplay)
			return;
		// In the Game scene the editing helpers are destroyed once, since innerCube is set to
		// null. The anchor is removed only for pieces that are dynamic but not forever dynamic.
		if (GUISettingss.isPlayStarted) {
			if (innerCube && isInGame) {
				Destroy (innerCube.gameObject);
				if (isDynamic && !isForeverDynamic)
					Destroy (innerAnchor.gameObject);
				Destroy (GetComponent (typeof(Collider)) as Collider);
				innerCube = null;
			}
			if (innerCube) {
				Color color = innerCube.renderer.material.color;
				color.a = 0;
				innerCube.renderer.material.color = color;
			}
		} else {
			// Before play starts, obstacle physics is frozen so pieces stay where they are placed.
			if (myObstacle.rigidbody != null && !myObstacle.rigidbody.isKinematic) {
				myObstacle.rigidbody.isKinematic = true;
				myObstacle.rigidbody.useGravity = false;
			}
			// && binds tighter than ||, so the reset happens when (not moving and unparented) or
			// (in Game and not multiplayer). It triggers when the obstacle has drifted more than
			// 0.1.
			if (!isMoving && myTransform.parent == null || isInGame && !GUISettingss.multiplayer)
				if (!isConnecting && Vector3.Distance (myObstacle.localPosition, obstacleOrigPos) > 0.1f) {
					myTransform.rotation = origRot;
					myTransform.position = origPos;
					myObstacle.localPosition = obstacleOrigPos;
					myObstacle.localRotation = obstacleOrigRot;
				}
			// While parented to a moving selection, the current position becomes the rest
			// position.
			if (myTransform.parent != null && !isConnecting)
				origPos = myTransform.position;
			if (!isInGame && !GUISettingss.isPlayStarted) {
				// Group move: the leader stores its integer offset from its anchor, and each
				// selected follower adds that offset to its own anchor. For example, a leader
				// anchored at x=100 now at 130.7 gives movex 30, and a follower anchored at 40
				// goes to 70.
				if (moving) {
					if (mover) {
						movex = (int)(transform.position.x - anchx);
						movey = (int)(transform.position.y - anchy);
					} else if (isSelected) {
						if (!passed) {
							anchx = (int)transform.position.x;
							anchy = (int)transform.position.y;
						}
						MoveObject ();
						passed = true;
					}
				} else
					passed = false;
				if (isCreated) {
					screenSpace = Camera.main.WorldToScreenPoint (myTransform.position);
					// On the PS3 path the button state comes from GUIMouse.click; otherwise the
					// left mouse button is read.
					if (GUISettingss.PS3)
						if (GUIMouse.click)
							MoveObject ();
						else {
							ReleaseObject ();
							isCreated = false;
						}
					else if (Input.GetKey (KeyCode.Mouse0))
						MoveObject ();
					else {
						ReleaseObject ();
						isCreated = false;
					}
				} else {
					// Membership is matched by name, so pieces sharing a name count as selected
					// together.
					isInList = false;
					if (isSelected) {
						foreach (object selected in GUISettingss.selectedObjects)
							if ((selected as GameObject) != null && (selected as GameObject).name == gameObject.name) {
								isInList = true;
								break;
							}
						if (!isInList) {
							isSelected = false;
							myTransform.parent = null;
							if (innerCube != null) {
								Color color = innerCube.renderer.material.color;
								color.a = 0;
								innerCube.renderer.material.color = color;
							}
						}
					}
				}
			}
		}
	}

	public virtual void AddRotation (float deltaAngle)
    {
		// Refuses a further negative step when z is within 5 degrees of 45 on the upper half, or a
		// positive step within 5 of 315.
		if (only45)
			if ((deltaAngle < 0 && myTransform.rotation.eulerAngles.z < 180 && Mathf.Abs (
							myTransform.rotation.eulerAngles.z - 45) < 5) ||
					(deltaAngle > 0 && myTransform.rotation.eulerAngles.z > 180 && Mathf.Abs (
							myTransform.rotation.eulerAngles.z - 315) < 5))
				return;

		// z decreases by deltaAngle, so z=30 with delta 15 gives 15. MoveObject clears canRotate
		// while the piece sits on the track.
		if (canRotatePiece && canRotate) {
			Vector3 value = origRot.eulerAngles;
			value.z = origRot.eulerAngles.z - deltaAngle;
			origRot.eulerAngles = value;
			myTransform.rotation = origRot;
			if (!isForeverDynamic)
				innerBase.rotation = anchorRotations;
		}
	}

	public virtual void Resize ()
    {
		// Toggles the size: below 90 it becomes 100 with columns halved and 8 times the mass;
		// otherwise it becomes 50 with columns doubled and the base mass. needsReadjust shifts the
		// columns 0.4 in x.
		if (!(myTransform.localScale.x >= 90)) {
			myTransform.localScale = Vector3.one * 100;
			if (!isForeverDynamic) {
				innerBase.localScale = innerBase.localScale * 0.5f;
				if (needsReadjust) {
					Vector3 value = innerBase.localPosition;
					value.x = innerBase.localPosition.x - 0.4f;
					innerBase.localPosition = value;
				}
			}
			if (!isForeverStatic && myObstacle.rigidbody)
				myObstacle.rigidbody.mass = myWeight * 8;
		} else {
			myTransform.localScale = Vector3.one * 50;
			if (!isForeverDynamic) {
				innerBase.localScale = innerBase.localScale * 2;
				if (needsReadjust) {
					Vector3 value = innerBase.localPosition;
					value.x = innerBase.localPosition.x + 0.4f;
					innerBase.localPosition = value;
				}
			}
			if (!isForeverStatic && myObstacle.rigidbody)
				myObstacle.rigidbody.mass = myWeight;
		}
	}

	public virtual void ChangeObstacleBehavior ()
    {
		// Cycles the mode 0, 1, -1, 0 and keeps it in the name as "base*mode", for example
		// "Mill*1" becomes "Mill*-1".
		if (gameObject.name.StartsWith ("Mill")) {
			(gameObject.GetComponentInChildren (typeof(MillController))
			as
				MillController)
			.ChangeMode ();
			behaviorMode++;
			if (behaviorMode > 1)
				behaviorMode = -1;
			if (gameObject.name.Contains ("*"))
				gameObject.name = (((gameObject.name.Split ("*"[0]))[0] + "*") + behaviorMode.ToString ());
			else
				gameObject.name = (gameObject.name + ("*" + behaviorMode.ToString ()));
		}
	}

	public virtual void ChangeBehavior ()
    {
		// Columns are shown only when static. Their height scale y is 200 when static and 0.1 when
		// dynamic.
		isDynamic = !isDynamic;
		Transform foundChild = null;
		if (innerAnchor.renderer != null)
			innerAnchor.renderer.enabled = !isDynamic;
		for (int i = 1; i <= innerAnchor.childCount; i++) {
			foundChild = innerAnchor.Find ((("Column" + i)));
			foundChild.renderer.enabled = !isDynamic;
			// Bridges scale the ColumnN itself. Other pieces scale its inner Column and also
			// re-level it.
			if (gameObject.name.Contains ("Bridge")) {
				if (isDynamic) {
					Vector3 scale = foundChild.localScale;
					scale.y = 0.1f;
					foundChild.localScale = scale;
				} else {
					Vector3 scale = foundChild.localScale;
					scale.y = 200;
					foundChild.localScale = scale;
				}

			} else {
				foundChild.Find ("Column").renderer.enabled = !isDynamic;
				foundChild.rotation = anchorRotations;
				if (isDynamic) {
					Vector3 scale = foundChild.Find ("Column").localScale;
					scale.y = 0.1f;
					foundChild.Find ("Column").localScale = scale;
				} else {
					Vector3 scale = foundChild.Find ("Column").localScale;
					scale.y = 200;
					foundChild.Find ("Column").localScale = scale;
				}

			}
		}
	}

	public virtual void LateUpdate ()
    {
		// Gamepad cursor path: a raycast from GUIMouse.pos starts actions only on this piece, but
		// the drag and release checks after it run whenever isGrabbing is set.
		if (GUIMouse.show) {
			Ray ray = Camera.main.ScreenPointToRay (GUIMouse.pos);
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (ray, out hit, 10000) && (hit.transform == transform)) {
				if (InputManager.GetButtonDown ("A", 1)) {
					OnMouseDown ();
					isGrabbing = true;
				}
				// B held during OnMouseDown takes the add-to or remove-from selection branches.
				if (InputManager.GetButtonDown ("B", 1))
					OnMouseDown ();
			}
			if (isGrabbing && InputManager.GetButton ("A", 1))
				OnMouseDrag ();
			if (!InputManager.GetButton ("A", 1) && isGrabbing) {
				OnMouseUp ();
				isGrabbing = false;
			}
		}
	}

	public virtual void OnMouseDown ()
    {
		Vector2 mousePos = Input.mousePosition;
		if (GUISettingss.PS3)
			mousePos = GUIMouse.pos;
		// While the camera is ready, editing is blocked.
		if (GUISettingss.isCameraReady)
			return;
		// An unselected piece becomes selected with a 0.7-alpha cube. The selection is replaced
		// unless B is held.
		if (!isSelected) {
			screenSpace = Camera.main.WorldToScreenPoint (myTransform.position);
			offsetVect = (Camera.main.ScreenToWorldPoint (
					new Vector3 (
						mousePos.x,
						mousePos.y,
						screenSpace.z)) -
				myTransform.position);
			isSelected = true;
			Color color = innerCube.renderer.material.color;
			color.a = 0.7f;
			innerCube.renderer.material.color = color;
			if (!InputManager.GetButton ("B", 1))
				GUISettingss.selectedObjects.Clear ();
			GUISettingss.selectedObjects.Add (gameObject);
		} else if (InputManager.GetButton ("B", 1)) {
			int index = 0;
			bool found = false;
			if (GUISettingss.selectedObjects != null)
			foreach (object selected in GUISettingss.selectedObjects) {
				if ((selected as GameObject).name == gameObject.name) {
					found = true;
					break;
				}
				index++;
			}
			if (found) {
				isSelected = false;
				Color color = innerCube.renderer.material.color;
				color.a = 0;
				innerCube.renderer.material.color = color;
				GUISettingss.selectedObjects.RemoveAt (index);
			}
		} else {
			screenSpace = Camera.main.WorldToScreenPoint (myTransform.position);
			offsetVect = (Camera.main.ScreenToWorldPoint (
					new Vector3 (
						mousePos.x,
						mousePos.y,
						screenSpace.z)) -
				myTransform.position);
			mover = true;
			moving = true;
			movex = 0;
			movey = 0;
			anchx = (int)transform.position.x;
			anchy = (int)transform.position.y;
		}
	}

	public virtual void OnMouseDrag ()
    {
		if (GUISettingss.isCameraReady)
			return;
		MoveObject ();
	}

	public virtual void OnMouseUp ()
    {
		if (GUISettingss.isCameraReady)
			return;
		ReleaseObject ();
		mover = false;
		moving = false;
	}

	public virtual void MoveObject ()
    {
		Vector2 mousePos = Input.mousePosition;
		if (GUISettingss.PS3)
			mousePos = GUIMouse.pos;
		if (isSelected) {
			isMoving = true;
			float slope = 0;
			float angle = 0;
			// Followers target anchor plus the shared offset. The leader or a single piece targets
			// the cursor point minus the grab offset.
			if (moving && (!mover))
				pointVect = (Vector3)(new Vector2 ((float)movex,
				movey) + new Vector2 ((float)anchx,
				(float)anchy));
			else
				pointVect = (Camera.main.ScreenToWorldPoint (
						new Vector3 (
							mousePos.x,
							mousePos.y,
							screenSpace.z)) -
					offsetVect);
			pointVect.z = 0;
			// Clamps y to plus or minus maxCubeHeight and x to plus or minus (limCamPosX-1). For
			// example, with limCamPosX 500, x=620 becomes 499. The clamped value is written back
			// into pointVect for later steps.
			if (((pointVect.y <= GUISettingss.maxCubeHeight) && (pointVect.y >= 0)) || ((pointVect.y >= -GUISettingss.maxCubeHeight) && (pointVect.y < 0))) {
				Vector3 position = myTransform.position;
				position.y = pointVect.y;
				myTransform.position = position;
			} else if ((pointVect.y > GUISettingss.maxCubeHeight) && (pointVect.y >= 0)) {
				Vector3 position = myTransform.position;
				position.y = GUISettingss.maxCubeHeight;
				myTransform.position = position;
				pointVect.y = GUISettingss.maxCubeHeight;
			} else if ((pointVect.y < -GUISettingss.maxCubeHeight) && (pointVect.y < 0)) {
				Vector3 position = myTransform.position;
				position.y = -GUISettingss.maxCubeHeight;
				myTransform.position = position;
				pointVect.y = -GUISettingss.maxCubeHeight;
			}
			if (((pointVect.x <= GUISettingss.limCamPosX - 1) && (pointVect.x >= 0)) || ((pointVect.x >= -GUISettingss.limCamPosX + 1) && (pointVect.x < 0))) {
				Vector3 position = myTransform.position;
				position.x = pointVect.x;
				myTransform.position = position;
			} else if ((pointVect.x > GUISettingss.limCamPosX - 1) && (pointVect.x >= 0)) {
				Vector3 position = myTransform.position;
				position.x = GUISettingss.limCamPosX - 1;
				myTransform.position = position;
				pointVect.x = GUISettingss.limCamPosX - 1;
			} else if ((pointVect.x < -GUISettingss.limCamPosX + 1) && (pointVect.x < 0)) {
				Vector3 position = myTransform.position;
				position.x = -GUISettingss.limCamPosX + 1;
				myTransform.position = position;
				pointVect.x = -GUISettingss.limCamPosX + 1;
			}
			isOnAir = false;
			// Snapping runs only when the cursor is above 90 pixels. ReleaseObject deletes on
			// release below 100 (84 on PS3).
			if (mousePos.y > 90) {
				// Scans interior track points so i-1 and i+1 exist, and takes the first within
				// deltaObjectPos in x. isOnAir is set only when the cursor is above that point.
				for (int i = 1; i < GUISettingss.currentTrackPoints.Length - 1; i++)
					if (Mathf.Abs (
							myTransform.position.x - GUISettingss.currentTrackPoints [i].x) <= GUISettingss.deltaObjectPos) {
						myTransform.position = GUISettingss.currentTrackPoints [i];
						if (myTransform.position.y < pointVect.y) {
							Vector3 position = myTransform.position;
							position.y = pointVect.y;
							myTransform.position = position;
							Vector3 positionX = myTransform.position;
							positionX.x = pointVect.x;
							myTransform.position = positionX;
							myTransform.rotation = origRot;
							isOnAir = true;
							break;
						}
						if (!isConnecting) {
							myTransform.parent = null;
							// The tilt follows the neighbours' slope. For (0,0) and (20,10) the
							// slope is 0.5, atan(-0.5) is -26.57 degrees, and z becomes 26.57.
							slope = (
							(GUISettingss.currentTrackPoints [i + 1].y -
							GUISettingss.currentTrackPoints [i - 1].y) / (
							GUISettingss.currentTrackPoints [i + 1].x -
							GUISettingss.currentTrackPoints [i - 1].x));
							angle = Mathf.Rad2Deg * Mathf.Atan (-slope);
							Vector3 euler = myTransform.eulerAngles;
							euler.z = -angle;
							myTransform.eulerAngles = euler;
							canRotate = false;
						}
						if (!isConnecting && !isForeverDynamic)
							innerBase.rotation = anchorRotations;
						break;
					}

				// If caster 0 hits and caster 1 also hits, the move is undone. Caster 0 alone
				// clears isDown. No hit sets isDown.
				if (isConnecting) {
					if (vectDist.magnitude > 0)
						if (Physics.Raycast (
							casters [0].position,
							casters [0].right,
							vectDist.magnitude,
							layerMask)) {
							if (Physics.Raycast (
									casters [1].position,
									casters [1].right,
									vectDist.magnitude,
									layerMask)) {
								if (!isFirstRelease)
									myTransform.position = prevPos;
								return;
							}
							builder.isDown = false;
						} else
							builder.isDown = true;
					// Clamps the distance to the partner into [min,max], then snaps it to 26.6 +
					// k*52. For example, 131 gives steps 2 with remainder 0.4, so 130.6; 140 has
					// remainder 9.4, so it rounds up to 182.6.
					if (childGO) {
						vectDist = myTransform.position - childGO.transform.position;
						if (vectDist.magnitude < circleDistanceMin)
							myTransform.position = childGO.transform.position +
							(vectDist.normalized * circleDistanceMin);
						else if (vectDist.magnitude > circleDistanceMax)
							myTransform.position = childGO.transform.position +
							(vectDist.normalized * circleDistanceMax);
						vectDist = myTransform.position - childGO.transform.position;
						steps = Mathf.Floor ((vectDist.magnitude - 26.6f) / step);
						if ((vectDist.magnitude - 26.6f) - (steps * step) <= 0.5f)
							myTransform.position = childGO.transform.position +
							(vectDist.normalized * steps * step) + (vectDist.normalized * 26.6f);
						else
							myTransform.position = childGO.transform.position +
							(vectDist.normalized * (steps + 1) * step) +
							(vectDist.normalized * 26.6f);
					} else {
						vectDist = myTransform.position - parentGO.transform.position;
						if (vectDist.magnitude < circleDistanceMin)
							myTransform.position = parentGO.transform.position +
							(vectDist.normalized * circleDistanceMin);
						else if (vectDist.magnitude > circleDistanceMax)
							myTransform.position = parentGO.transform.position +
							(vectDist.normalized * circleDistanceMax);
						vectDist = myTransform.position - parentGO.transform.position;
						steps = Mathf.Floor ((vectDist.magnitude - 26.6f) / step);
						if ((vectDist.magnitude - 26.6f) - (steps * step) <= 0.5f)
							myTransform.position = parentGO.transform.position +
							(vectDist.normalized * steps * step) + (vectDist.normalized * 26.6f);
						else
							myTransform.position = parentGO.transform.position +
							(vectDist.normalized * (steps + 1) * step) +
							(vectDist.normalized * 26.6f);
					}
					// Recorded only after a successful constraint, so the rejection path above can
					// restore it.
					prevPos = myTransform.position;
				} else if (isOnAir) {
					canRotate = true;
					if (only45) {
						// z in (46,180] is clamped to 45, and z in (180,314) to 315.
						if (!(myTransform.rotation.eulerAngles.z > 180)) {
							if (!(myTransform.rotation.eulerAngles.z <= 46)) {
								Quaternion rotation = myTransform.rotation;
								Vector3 euler = rotation.eulerAngles;
								euler.z = 45f;
								rotation.eulerAngles = euler;
								myTransform.rotation = rotation;
								innerBase.rotation = anchorRotations;
							}
						} else if (!(myTransform.rotation.eulerAngles.z >= 314)) {
							Quaternion rotation = myTransform.rotation;
							Vector3 euler = rotation.eulerAngles;
							euler.z = 315f;
							rotation.eulerAngles = euler;
							myTransform.rotation = rotation;
							innerBase.rotation = anchorRotations;
						}
					}
					// Picks a nearby piece within 40 units. The first pick must be another
					// unselected TrackElementControl; later colliders replace it when closer,
					// without those checks.
					nearColliders = Physics.OverlapSphere (myTransform.position, 40, layerMask2);
					firstChosen = false;
					if (nearColliders.Length > 0) {
						nearestTransform = null;
						for (int i = 0; i < nearColliders.Length; i++)
							if (!firstChosen) {
								TrackElementControl tc = (
								nearColliders [i].GetComponent ("TrackElementControl") as
								TrackElementControl
								);
								if ((
								nearColliders [i].gameObject.name != gameObject.name) && (tc &&
								!tc.isSelected)) {
									nearestTransform = nearColliders [i].transform;
									firstChosen = true;
								}
							} else if ((
							nearColliders [i].gameObject.name != gameObject.name) &&
							!(Vector3.Distance (nearestTransform.position,
							myTransform.position) <=
							Vector3.Distance (
								nearColliders [i].transform.position,
								myTransform.position)))
								nearestTransform = nearColliders [i].transform;
					}
					if (myTransform.parent == null) {
						// Rounds z to a multiple of 22.5: 30 has remainder 7.5 and becomes 22.5,
						// while 35 has remainder 12.5 and becomes 45.
						float remainder = origRot.eulerAngles.z % 22.5f;
						if (remainder > 0) {
							if (remainder < 11) {
								Vector3 euler = origRot.eulerAngles;
								euler.z = origRot.eulerAngles.z - remainder;
								origRot.eulerAngles = euler;
							} else {
								Vector3 euler = origRot.eulerAngles;
								euler.z = origRot.eulerAngles.z + (22.5f - remainder);
								origRot.eulerAngles = euler;
							}
							myTransform.rotation = origRot;
						}
						RotateAndFixIntoGrid ();
					} else if (!isConnecting)
						if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl) ||
								Input.GetKey (
									"left cmd") ||
								Input.GetKey (
									"right cmd"))
							FixObjectIntoGrid (1);
					if (!isForeverDynamic)
						for (int i = 1; i <= innerAnchor.childCount; i++) {
							Transform column = innerAnchor.Find ((("Column" + i)));
							column.rotation = anchorRotations;
						}
				}
			}
			// Resets the obstacle's local pose on every move so physics drift does not build up.
			myObstacle.localPosition = obstacleOrigPos;
			myObstacle.localRotation = obstacleOrigRot;
		}
	}

	public virtual void ReleaseObject ()
    {
		Vector2 mousePos = Input.mousePosition;
		if (GUISettingss.PS3)
			mousePos = GUIMouse.pos;
		if (isSelected) {
			// On the first release of a start end, the editor copies the endpoint's collider box
			// to this collider and the cube, detaches the endpoint, and appends "*x*y*z" of the
			// endpoint to the name.
			if (isConnecting && childGO && isFirstRelease) {
				isFirstRelease = false;
				if (!isInGame) {
					(GetComponent (typeof(BoxCollider))
					as
						BoxCollider)
					.center = (
						(childGO.GetComponent (typeof(BoxCollider))
						as
							BoxCollider)
					.center);
					(GetComponent (typeof(BoxCollider))
					as
						BoxCollider)
					.size = (
						(childGO.GetComponent (typeof(BoxCollider))
						as
							BoxCollider)
					.size);
					if (innerCube) {
						innerCube.localPosition = (
							(childGO.GetComponent (typeof(BoxCollider))
							as
								BoxCollider)
						.center);
						innerCube.localScale = (
							(childGO.GetComponent (typeof(BoxCollider))
							as
								BoxCollider)
						.size);
						builder.enabled = true;
					}
				}
				childGO.transform.parent = null;
				gameObject.name = (gameObject.name + ("*" + childGO.transform.position.x.ToString () + "*" +
					childGO.transform.position.y + "*" + childGO.transform.position.z));
			}
			// A far end writes its own position and isDown into the parent's name. A start end
			// rewrites its fifth field, giving the format Start parses.
			if (isConnecting)
				if (parentGO)
					if (String.IsNullOrEmpty (parentOrigName)) {
						strArr = parentGO.name.Split ("*"[0]);
						parentOrigName = strArr [0];
						parentGO.name = (parentOrigName + "*" + myTransform.position.x + "*" + myTransform.position.y + "*" +
						myTransform.position.z + "*" + (!builder.isDown ? ("0") : (
						"1")));
					} else
						parentGO.name = (parentOrigName + "*" + this.myTransform.position.x + "*" +
						this.myTransform.position.y + "*" +
						this.myTransform.position.z + "*" + (!this.builder.isDown ? ("0") : (
						"1")));
				else {
					strArr = gameObject.name.Split ("*"[0]);
					gameObject.name = (
					strArr [0] + "*" + strArr [
								1] + "*" + strArr [2] + "*" +
					strArr [3] + "*" + (!builder.isDown ? ("0") : ("1")));
				}
			// Outside Game, a release near the bottom of the screen deletes the whole selection.
			if (!isInGame && GUISettingss.PS3 && !(mousePos.y >= 84))
				DestroyMe ();
			if (!isInGame && !GUISettingss.PS3 && !(mousePos.y >= 100))
				DestroyMe ();
			// Commits the dropped pose as the new rest pose and detaches from any group parent.
			origRot = myTransform.rotation;
			GUISettingss.isObjectInstanced = false;
			origPos = myTransform.position;
			isMoving = false;
			myTransform.parent = null;
		}
	}

	public virtual void DestroyMe ()
    {
		// Destroys every selected object, including this one if it is selected, then empties the
		// list.
		for (int i = GUISettingss.selectedObjects.length - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy ((UnityEngine.Object)GUISettingss.selectedObjects [i]);
		}
		GUISettingss.selectedObjects.Clear ();
	}

	public virtual void OnDestroy ()
    {
		// Destroying either end of a connecting pair also destroys its partner.
		if (isConnecting && parentGO)
			Destroy (parentGO);
		if (isConnecting && childGO)
			Destroy (childGO);
	}

	public virtual void RotateAndFixIntoGrid ()
    {
		// Snaps in the frame turned by origRot's z, so the 25-unit grid follows the piece's axes,
		// then rotates back. Callers run it only when the piece is unparented.
		myTransform.localPosition = RotateVector (myTransform.localPosition, origRot.eulerAngles.z);
		if ((((Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) || Input.GetKey (
						"left cmd")) ||
				Input.GetKey (
					"right cmd")))
			FixObjectIntoGrid (25);
		myTransform.localPosition = RotateVector (myTransform.localPosition, -origRot.eulerAngles.z);
	}

	public virtual void FixObjectIntoGrid (int scale)
    {
		// C# % keeps the dividend's sign. With scale 25: 37 becomes 25, 40 (remainder 15) becomes
		// 50, and -40 (remainder -15) becomes -40-(25-15) = -50.
		float remainderX = myTransform.localPosition.x % scale;
		float remainderY = myTransform.localPosition.y % scale;
		if (remainderX != 0)
			if (Mathf.Abs (remainderX) < (scale * 0.5f)) {
				Vector3 value = myTransform.localPosition;
				value.x = myTransform.localPosition.x - remainderX;
				myTransform.localPosition = value;
			} else if (myTransform.localPosition.x < 0) {
				Vector3 value = myTransform.localPosition;
				value.x = myTransform.localPosition.x - (scale + remainderX);
				myTransform.localPosition = value;
			} else {
				Vector3 value = myTransform.localPosition;
				value.x = myTransform.localPosition.x + (scale - remainderX);
				myTransform.localPosition = value;
			}
		if (remainderY != 0)
			if (Mathf.Abs (remainderY) < (scale * 0.5f)) {
				Vector3 value = myTransform.localPosition;
				value.y = myTransform.localPosition.y - remainderY;
				myTransform.localPosition = value;
			} else if (myTransform.localPosition.y < 0) {
				Vector3 value = myTransform.localPosition;
				value.y = myTransform.localPosition.y - (scale + remainderY);
				myTransform.localPosition = value;
			} else {
				Vector3 value = myTransform.localPosition;
				value.y = myTransform.localPosition.y + (scale - remainderY);
				myTransform.localPosition = value;
			}
	}

	/// <summary>
	/// Rotates clockwise by angle degrees in the xy plane and drops z, so (1,0) at 90 gives (0,-1).
	/// Passing -angle undoes it.
	/// </summary>
	public virtual Vector3 RotateVector (Vector3 vect, float angle)
	=>
		new Vector3 (vect.x * Mathf.Cos (Mathf.Deg2Rad * angle) + vect.y * Mathf.Sin (Mathf.Deg2Rad * angle),
		-vect.x * Mathf.Sin (Mathf.Deg2Rad * angle) + vect.y * Mathf.Cos (Mathf.Deg2Rad * angle), 0);
}
