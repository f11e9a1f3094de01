/*
 * Swings the rear fork to point at the rear wheel each frame and plays compression and release
 * sounds from how its pitch angle changes, using the same hysteresis scheme as the front fork.
 */
using System;

[Serializable]
public class ForkRear : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform backWheel;
	
	public UnityEngine.AudioClip compSound;
	public UnityEngine.AudioClip decompSound;
	
	private bool isInGame;
	
	private UnityEngine.Transform myTransform;
	
	private UnityEngine.AudioSource myAudio;
	
	private bool isSuspension;
	
	private float myAngle;
	
	private float prevangle;
	
	private float newPitch;

	private float newVolume;

	public virtual  void  Start()
	{
		this.myAudio = (UnityEngine.AudioSource)this.gameObject.AddComponent(typeof(UnityEngine.AudioSource));
		this.myAudio.maxDistance = 2000;
		this.myAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
		this.myTransform = transform;
		this.isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
	}
	
	public virtual void Update()
	{
		myTransform.LookAt(backWheel);
		
		UnityEngine.Quaternion rot = myTransform.localRotation;
		UnityEngine.Vector3 angles = rot.eulerAngles;
		// Dropping roll keeps the arm in its vertical plane after LookAt.
		angles.z = 0;
		rot.eulerAngles = angles;
		myTransform.localRotation = rot;
		
		myAngle = myTransform.localRotation.eulerAngles.x;
		
		if(myAngle < 0)
			myAngle += 360;
			
		// Angles below 180 are skipped, so sounds only follow angles from 180 to 360, and
		// prevangle keeps its old value on those frames.
		if(myAngle < 180)
			return;
			
		// The angle change per frame is scaled by 1/40 and negated, so a falling angle gives
		// positive speed; for example, 356 to 354 over 0.02 s gives 2.5.
		var speed = -(myAngle - prevangle) / (UnityEngine.Time.deltaTime * 40);
		
		if(!isSuspension && myAngle < 352)
		{
			isSuspension = true;
			
			newPitch = 0.5f + speed;
			myAudio.pitch = newPitch;
			
			newVolume = GUISettingss.volumeFX * speed * 0.8f;
			myAudio.PlayOneShot(this.compSound, newVolume);
		}
		else if(isSuspension && myAngle >= 352 && speed < 0)
		{
			isSuspension = false;
			
			newPitch = 0.6f - speed;
			myAudio.pitch = newPitch;
			
			newVolume = GUISettingss.volumeFX * -speed * 1.2f;
			myAudio.PlayOneShot(this.decompSound, newVolume);
		}
		
		prevangle = myAngle;
	}
	
	public virtual void Main()
	{
	}
}
