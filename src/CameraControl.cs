/*
 * Moves the camera in two modes chosen by GUISettingss.isPlayStarted. In editing mode it pans and
 * zooms from stick, touch or keyboard input, then keeps X and Y inside a box that widens with Z
 * and clamps Z between two limits. In play mode it finds the rider object once and flies toward a
 * point 300 units behind it in Z until it is within 50 units in X. It then sets isCameraReady and
 * follows the rider. The pose saved on the last approach frame (tempCamPos, tempCamRot) is the
 * starting point of the follow phase, which blends between a side view and a behind view under
 * stick control.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraControl : MonoBehaviour {

	private Vector3 direction;
	private bool isStarting;
	private GameObject moto;
	private float extrax;
	private float extray;
	private float extraz;
	private Vector3 myStartingPos;
	private Vector3 myOriginalPos;
	private Vector3 initialDirection;
	private float mX;
	private float mY;
	private float bX;
	private float bY;
	private float limX;
	private float limY;
	private float smoothvel;
	private GameObject tempGobject;
	private Transform myTransform;
	private Vector3 targetPos;
	private Vector3 tempCamPos;
	private Quaternion tempCamRot;
	private float myZLim = -200;
	private float rotLimit;
	private float behindCam;
	private float sideCam = 1;
	private float fastCam;
	private float prevdistance;
	[NonSerialized]
	public static bool selectingObjects = false;
	
	
	public virtual void Start () {
		
		AudioListener.volume = 1;
		myTransform = transform;
		myStartingPos = myTransform.position;
		tempGobject = new GameObject();
		// Slope and offset give limX = z*mX + bX. When maxCamPosZ is not positive this equals
		// mX*(z - maxCamPosZ), so the limit is 0 at maxCamPosZ and limCamPosX at minCamPosZ. For
		// example, with limCamPosX 1000, minCamPosZ -100 and maxCamPosZ -1100, mX is 1 and bX is
		// 1100, so z = -600 gives limX 500.
		mX = GUISettingss.limCamPosX / (GUISettingss.minCamPosZ - GUISettingss.maxCamPosZ);
		mY = GUISettingss.limCamPosY / (GUISettingss.minCamPosZ - GUISettingss.maxCamPosZ);
		bX = mX * Mathf.Abs(GUISettingss.maxCamPosZ);
		bY = mY * Mathf.Abs(GUISettingss.maxCamPosZ);
		smoothvel = 0;
		
		behindCam = 0;
		sideCam = 1;
		fastCam = 0;
	}
	
	
	public virtual void LateUpdate () {
 				
		if(!GUISettingss.isPlayStarted) {
			
 			if(!GUISettingss.isLoading && !GUISettingss.isSaving && !GUISettingss.isHelping) {
 			
				if(RenderSettings.skybox == null) return;
				
				limX = myTransform.position.z * mX + bX;
				limY = myTransform.position.z * mY + bY;
				direction = Vector3.zero;
 				
 				if(GUISettingss.PS3) {
					
					if(InputManager.GetAxis("RX", 1) > 0.8f) {
						direction.x = 0.5f;
					}
					
					if(InputManager.GetAxis("RX", 1) < -0.8f) {
						direction.x = -0.5f;
					}
					
					if(!InputManager.GetButton("R3", 1) && InputManager.GetAxis("RY", 1) > 0.5f) {
						direction.y = 0.5f;
					}
					
					if(!InputManager.GetButton("R3", 1) && InputManager.GetAxis("RY", 1) < -0.5f) {
						direction.y = -0.5f;
					}
					
					
					if(InputManager.GetButton("R3", 1) && InputManager.GetAxis("RY", 1) > 0.5f) {
						direction.z = 0.5f;
					}
					
					if(InputManager.GetButton("R3", 1) && InputManager.GetAxis("RY", 1) < -0.5f) {
						direction.z = -0.5f;
					}
 				}
 				
 				else {
					
					// Zeroing the stored pinch distance whenever fewer than two fingers are down
					// makes the first frame of a new pinch produce no zoom, instead of a jump
					// measured against an old distance.
					if(Input.touchCount < 2) prevdistance = 0;

					if(Input.touchCount == 1) {
						
						if(Input.GetTouch(0).phase == TouchPhase.Moved && !selectingObjects) {
		
							Vector2 deltaPos = Input.GetTouch(0).deltaPosition;
		
							// Drag sensitivity grows as z becomes more negative, so the same
							// finger movement pans farther when zoomed out. With z -600 and
							// minCamPosZ -100 the scale is 700/25000 + 0.01 = 0.038 per pixel.
							float deltaTime = (-myTransform.position.z - GUISettingss.minCamPosZ)/25000 + 0.01f;
		
							direction.x = direction.x - (deltaPos.x)*deltaTime;
		
							direction.y = direction.y - (deltaPos.y)*deltaTime;
		
						}
						
					}
					
					
					
					if(Input.touchCount == 2 && !selectingObjects) {
						
						if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {
						
							Vector2 touch1 = Input.GetTouch(0).position;
		
							Vector2 touch2 = Input.GetTouch(1).position;
		
							float distance = (touch1-touch2).magnitude;
							
							float diffDist;
		
							if(prevdistance == 0) diffDist = 0;
							
							else {
								
								diffDist = distance - prevdistance;
			
								direction.z = direction.z + diffDist * 0.1f;
		
							}
							
							prevdistance = distance;
							
						}
						
		
						
					}
					
				}
				
				// Keys are read after the stick and touch values and overwrite them, each at a
				// full ±1.
				if(Input.GetKey("left")) {
					direction.x = -1;
				}
				
				else if(Input.GetKey("right")) {
						direction.x = 1;
				}
				
				if(Input.GetKey("up")) {
					direction.y = 1;
				}
				
				else if(Input.GetKey("down")) {
						direction.y = -1;
				}
				
				if(Input.GetKey("a")) {
					direction.z = 1;
				}
				
				else if(Input.GetKey("z")) {
						direction.z = -1;
				}
				
				// Movement is direction times cameraSpeed per second, scaled by frame time so it
				// does not depend on frame rate.
				myTransform.position = myTransform.position + direction * Time.deltaTime * GUISettingss.cameraSpeed;

				
				// X and Y outside the box are eased back at a rate of 2*deltaTime rather than
				// snapped, so the camera can pass the edge briefly and glide back. Z below is
				// hard-clamped.
				if(myTransform.position.x < -limX) {
					Vector3 pos = myTransform.position;
					pos.x = Mathf.Lerp(myTransform.position.x, -limX, 2 * Time.deltaTime);
					myTransform.position = pos;
				}
				
				if(myTransform.position.x > limX) {
					Vector3 pos = myTransform.position;
					pos.x = Mathf.Lerp(myTransform.position.x, limX, 2 * Time.deltaTime);
					myTransform.position = pos;
				}
				
				if(myTransform.position.y < -limY) {
					Vector3 pos = myTransform.position;
					pos.y = Mathf.Lerp(myTransform.position.y, -limY, 2 * Time.deltaTime);
					myTransform.position = pos;
				}
				
				if(myTransform.position.y > limY) {
					Vector3 pos = myTransform.position;
					pos.y = Mathf.Lerp(myTransform.position.y, limY, 2 * Time.deltaTime);
					myTransform.position = pos;
				}
				
				if(myTransform.position.z < GUISettingss.maxCamPosZ) {
					Vector3 pos = myTransform.position;
					pos.z = GUISettingss.maxCamPosZ;
					myTransform.position = pos;
				}
				
				if(myTransform.position.z > GUISettingss.minCamPosZ) {
					Vector3 pos = myTransform.position;
					pos.z = GUISettingss.minCamPosZ;
					myTransform.position = pos;
				}
				
				// Clears any roll or tilt so the editing view stays axis-aligned.
				myTransform.rotation = Quaternion.identity;
 			}
		}
		
		else {
			
			// The lookup runs only on the first play frame, while moto is still null.
			// myOriginalPos records where editing left the camera.
			if(moto == null) {
				moto = GameObject.Find("Moto(Clone)/Rider/CADERA");
				myOriginalPos = myTransform.position;
				initialDirection = moto.transform.position + new Vector3(0,0,-300) - myOriginalPos;
			}
			
			if(GUISettingss.isCameraReady) {
				
				
				// fastCam is 1 only while the stick is held sideways. This speeds up the
				// orbit-angle lerp below so the view answers the stick quickly.
				fastCam = 0;
				
				if(InputManager.GetAxis("RX", 1) > 0.5f || InputManager.GetAxis("RX", 1) < -0.5f) {
					
					// At full deflection behindCam changes by 0.2 per second, so going from side
					// view (0) to behind view (1) takes about 5 seconds. sideCam is always its
					// complement.
					behindCam += 0.2f * InputManager.GetAxis("RX", 1) * Time.deltaTime;
					
					fastCam = 1f;
				
				}
				
				behindCam = Mathf.Clamp(behindCam, 0, 1f);
				
				sideCam = 1f - behindCam;
				
				if(InputManager.GetAxis("RY", 1) > 0.5f || InputManager.GetAxis("RY", 1) < -0.5f) {
					// Zoom speed is 25 to 50 units per second depending on the view. In full side
					// view myZLim stays between -1000 and -200; in full behind view it stays
					// between -750 and -150.
					myZLim += Time.deltaTime * InputManager.GetAxis("RY", 1) * (25 + 25 * sideCam);
					
					if(myZLim < -(750 + 250 * sideCam)) myZLim = -(750 + 250 * sideCam);
					
					if(myZLim > -(150 + 50 * sideCam)) myZLim = -(150 + 50 * sideCam);
				}
				
				// Follows the rider in X with a lag, and catches up faster when behind.
				tempCamPos.x = Mathf.Lerp(tempCamPos.x, moto.transform.position.x, (0.4f + 0.4f * behindCam)*Time.deltaTime);
				
				// The height target leads the rider by one second of vertical velocity and rises
				// up to 10 units in behind view.
				extray = moto.transform.position.y + moto.transform.rigidbody.velocity.y + 10 * behindCam;
				
				tempCamPos.y = Mathf.Lerp(tempCamPos.y, extray, 0.3f*Time.deltaTime);
				
				// The camera backs away in Z as the rider speeds up, plus a base distance of 50 to
				// 100 set by the view. The Z clamp that follows keeps it no nearer than myZLim.
				extraz = -(moto.transform.rigidbody.velocity.magnitude*1) - (50 + 50 * sideCam);
				
				tempCamPos.z = Mathf.Lerp(tempCamPos.z, extraz, 0.3f*Time.deltaTime);
				
				tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200, 1900);
				tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000, myZLim);
				
				targetPos = moto.transform.position;
				
				// smoothvel is a smoothed horizontal-speed lead, capped at ±100. It shifts the aim
				// point ahead of the rider in the direction of travel.
				smoothvel = Mathf.Lerp(smoothvel, moto.transform.rigidbody.velocity.x, (0.3f + 0.3f * behindCam) * Time.deltaTime);
				
				smoothvel = Mathf.Clamp(smoothvel, -100, 100);
				
				targetPos.x = targetPos.x + smoothvel;
				
				myTransform.position = tempCamPos;
				// Position and rotation are reset to the unorbited pose each frame, so
				// RotateAround applies rotLimit freshly instead of adding to last frame's orbit.
				myTransform.rotation = tempCamRot;
				
				// The orbit target is up to 30 degrees times behindCam. Its sign comes from x
				// velocity + 10, so it stays positive until the rider moves left faster than 10
				// units per second.
				rotLimit = Mathf.Lerp(rotLimit, (30) * behindCam * Mathf.Sign(moto.transform.rigidbody.velocity.x + 10), (0.1f + fastCam * 2) * Time.deltaTime);
				
				myTransform.RotateAround(targetPos, Vector3.up, rotLimit);
				
				myTransform.LookAt(targetPos);
				
			
			}
			
			else {
				
				// The approach target is re-aimed every frame at the rider's position minus 300 in
				// Z, and the camera travels toward it at half cameraSpeed.
				initialDirection = moto.transform.position + new Vector3(0,0,-300) - myTransform.position;
				
				myTransform.position = myTransform.position + initialDirection.normalized * Time.deltaTime * GUISettingss.cameraSpeed * 0.5f;
				
				if(myTransform.position.x < moto.transform.position.x) {
					Vector3 pos = myTransform.position;
					pos.x = moto.transform.position.x;
					myTransform.position = pos;
				}
				
				// -300 is an absolute Z cap, not one relative to the rider. Because Z is pinned at
				// -300 here, the readiness test below is then met by the X distance alone.
				if(myTransform.position.z > -300) {
					Vector3 pos = myTransform.position;
					pos.z = -300;
					myTransform.position = pos;
				}
				
				if(Mathf.Abs(myTransform.position.x - moto.transform.position.x) <= 50 && myTransform.position.z >= -300) {
					GUISettingss.isCameraReady = true;
				}
				
				// The saved pose seeds the follow phase, and rotLimit starts from zero there.
				tempCamPos = myTransform.position;
				tempCamRot = myTransform.rotation;
				
				rotLimit = 0;
			}
			
		}
		
	}
	
	
	public virtual void Main ()
	{
		
	}

}
