/*
 * Drives the game camera. Before play starts it drifts back along z and eases its rotation to
 * identity. Once play starts it finds the bike, flies to a point 300 units behind it, and marks
 * the camera ready when close. From then on it follows with lerped position, a pull-back based on
 * speed and a zoom-out limit. Update keeps z at or above GUISettingss.maxCamPosZ.
 */
using System;
using UnityEngine;

[Serializable]
public class GameCamera : MonoBehaviour
{
	public float rotSmooth;

	private GameObject moto;

	private GameObject motoColl;

	private Vector3 motopos;

	private float extrax;

	private float extray;

	private float extraz;

	private Vector3 myOriginalPos;

	private Vector3 initialDirection;

	public float transitionDistance;

	private Transform myTransform;

	private float smoothvel;

	private Vector3 targetPos;

	private Vector3 tempCamPos;

	/// <summary>
	/// The nearest z the follow camera may take; it moves between -1000 and -200 at 50 units per
	/// second, so a full zoom out takes 16 seconds.
	/// </summary>
	private float myZLim = -200;

	public virtual void Start()
	{
		// All sound is muted until the fly-in phase unmutes it and starts this looping source.
		AudioListener.volume = 0;
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX * 0.2f;
		GetComponent<AudioSource>().loop = true;
		smoothvel = 0;
		myTransform = transform;
		// Registers this transform with Recorder, keyed by the type name.
		Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), false);
	}

	public virtual void LateUpdate()
	{
		if (!GUISettingss.isPlayStarted)
		{
			if (RenderSettings.skybox == null) return;
			// Drifts backwards at three quarters of cameraSpeed until z passes
			// -transitionDistance.
			if (myTransform.position.z >= -transitionDistance)
			{
				Vector3 position = myTransform.position;
				position.z = myTransform.position.z - Time.deltaTime * GUISettingss.cameraSpeed * .75f;
				myTransform.position = position;
			}

			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.identity, Time.deltaTime); 
		}
		else
		{
			// After a crash the camera tracks the rider's hip object; otherwise it tracks the
			// bike's colliders.
			if (GUISettingss.isPilotCrashed) motopos = moto.transform.position; 
			else if (moto == null)
			{
				// The bike is looked up only until it is found; the camera's position at that
				// moment is kept as the fly-in start.
				moto = GameObject.Find("Moto(Clone)/Rider/CADERA");
				myOriginalPos = myTransform.position;
				if (moto == null) return;
				motoColl = GameObject.Find("Moto(Clone)/Colliders");
				motopos = motoColl.transform.position;
				initialDirection = motopos + new Vector3(0, 0, -300) - myOriginalPos;
			}
			else if (motoColl != null) motopos = motoColl.transform.position;
			if (GUISettingss.isCameraReady)
			{
				float zoomOut = - InputManager.GetAxis("RY",1);
				// Zoom out is requested by the "z" key, Moto2.zoom, or the negated RY axis above
				// 0.9.
				if (Input.GetKey("z") || Moto2.zoom || zoomOut > .9f)
				{


					myZLim -= Time.deltaTime * 50;
					if (myZLim < -1000) myZLim = -1000;
				}
				else
				{
					myZLim += Time.deltaTime * 50;
					if (myZLim > -200) myZLim = -200;
				}
				tempCamPos.x = Mathf.Lerp(tempCamPos.x, motopos.x, .4f * Time.deltaTime);
				// The target leads by vertical velocity and pulls back by speed: at speed 300 the
				// target z is -400, which is then clamped to between -1000 and myZLim.
				extray = motopos.y + moto.transform.rigidbody.velocity.y * 1;
				tempCamPos.y = Mathf.Lerp(tempCamPos.y, extray, .3f * Time.deltaTime);
				extraz = -(moto.transform.rigidbody.velocity.magnitude * 1) -100;
				tempCamPos.z = Mathf.Lerp(tempCamPos.z, extraz, .3f * Time.deltaTime);
				tempCamPos.y = Mathf.Clamp(tempCamPos.y, -1200 , 1900);
				tempCamPos.z = Mathf.Clamp(tempCamPos.z, -1000, myZLim);
				targetPos = motopos;
				// The look target is shifted along x by a smoothed x velocity, limited to ±100.
				smoothvel = Mathf.Lerp(smoothvel, moto.transform.rigidbody.velocity.x, .3f * Time.deltaTime);
				smoothvel = Mathf.Clamp(smoothvel, -100, 100);
				targetPos.x += smoothvel;
				myTransform.position = tempCamPos;
				myTransform.LookAt(targetPos);
			}
			else
			{
				
				if (!GetComponent<AudioSource>().isPlaying)
				{
					AudioListener.volume = 1;
					GetComponent<AudioSource>().Play();
				}
				// Moves at half cameraSpeed toward 300 units behind the bike; x is never left
				// below the bike's x, and z is never closer than 300.
				initialDirection = motopos + new Vector3(0, 0, -300) - myTransform.position;
				myTransform.position += initialDirection.normalized * Time.deltaTime * GUISettingss.cameraSpeed * .5f;
				if (myTransform.position.x < motopos.x)
				{
					Vector3 position = myTransform.position;
					position.x = motopos.x;
					myTransform.position = position;
				}
				if (myTransform.position.z > motopos.z - 300)
				{
					Vector3 position = myTransform.position;
					position.z = motopos.z - 300;
					myTransform.position = position;
				}
				// Ready once within 50 in x and the z offset is at least -320; tempCamPos is
				// seeded so following starts from the current spot.
				if (Mathf.Abs(myTransform.position.x - motopos.x) <= 50)
					if (myTransform.position.z - motopos.z >= -320)
						GUISettingss.isCameraReady = true;
				tempCamPos = myTransform.position;
			}
		}
	}

	public virtual void Update()
	{
		// Enforces a minimum z each frame; this runs before LateUpdate moves the camera.
		if (myTransform.position.z < GUISettingss.maxCamPosZ)
		{
			Vector3 position = myTransform.position;
			position.z = GUISettingss.maxCamPosZ;
			myTransform.position = position;
		}
	}
}
