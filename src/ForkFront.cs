/*
 * Drives the front fork from the front wheel's travel and plays suspension sounds. Each Update
 * copies the wheel's local height, shifts x in proportion to it and moves the visual wheel onto
 * the fork. It then compares the height with the previous frame to detect compression and release.
 * The object three parents up must carry Moto2, and an AudioSource is added at Start.
 */
using System;

[Serializable]
public class ForkFront : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform frontWheel;
	
	public float xratio;
	
	private UnityEngine.Vector3 initpos;
	
	public UnityEngine.Transform visualwheel;
	
	public UnityEngine.AudioClip compSound;
	public UnityEngine.AudioClip decompSound;
	
	private UnityEngine.Transform myTransform;
	
	private Moto2 moto2;
	
	private UnityEngine.AudioSource myAudio;
	
	private bool isSuspension;

	private bool isInGame;
	
	private float prevpos;
	
	private float newPitch;

	private float newVolume;
		
	public virtual  void  Start()
	{
		this.myAudio = (UnityEngine.AudioSource)this.gameObject.AddComponent(typeof(UnityEngine.AudioSource));
		this.myAudio.maxDistance = 2000;
		this.myAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
		this.myTransform = transform;
		this.initpos = myTransform.localPosition;
		this.moto2 = myTransform.parent.parent.parent.gameObject.GetComponent(typeof(Moto2)) as Moto2;
		this.prevpos = myTransform.localPosition.y;
		this.isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
	}
	
	public virtual void Update()
	{
		// When pilot is crashed fork will not run
		if(!GUISettingss.isPilotCrashed)
		{
			UnityEngine.Vector3 pos = myTransform.localPosition;
			pos.y = frontWheel.localPosition.y;
			myTransform.localPosition = pos;
			
			// The offset from the resting height drives a slanted slide; for example, ypos -0.1
			// with xratio 0.5 puts x 0.05 below its rest value.
			var ypos = myTransform.localPosition.y - initpos.y;
			
			pos = myTransform.localPosition;
			pos.x = initpos.x + (ypos * xratio);
			myTransform.localPosition = pos;    
		}
		else
		{
			myTransform.localPosition = initpos;
		}
		
		visualwheel.position = myTransform.position;
		
		// Vertical speed in local units per second, positive while the fork rises; it scales the
		// pitch and volume below.
		var speed = ((myTransform.localPosition.y - (prevpos))) / UnityEngine.Time.deltaTime;
		
		// This is a hysteresis pair: compression fires once when the height rises above -0.55, and
		// release fires only after it falls back to -0.55 or below while moving down.
		if(!isSuspension && myTransform.localPosition.y > -(0.55f))
		{
			isSuspension = true;
			
			newVolume = GUISettingss.volumeFX * speed * 0.8f;
			myAudio.volume = newVolume;
			
			newPitch = 0.5f + speed;
			myAudio.pitch = newPitch;
			myAudio.PlayOneShot(this.compSound, newVolume);
		}
		else if(isSuspension && myTransform.localPosition.y <= -(0.55f) && speed < 0)
		{
			isSuspension = false;
			
			newVolume = GUISettingss.volumeFX * -speed * 1.2f;
			myAudio.volume = newVolume;
			
			newPitch = 0.6f - speed;
			myAudio.pitch = newPitch;
			myAudio.PlayOneShot(this.decompSound, newVolume);
		}
		
		prevpos = myTransform.localPosition.y;
	}
	
	public virtual void Main()
	{
	}
}
