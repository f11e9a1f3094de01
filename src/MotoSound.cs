/*
 * Drives engine audio and exhaust smoke from the shared Moto2.engineOn flag. While the engine is
 * off, both are stopped; when it comes back on, a kick clip plays and the smoke restarts. A normal
 * bike plays its kick once GUISettingss.isPlayStarted is set and starts the engine loop partway
 * through that clip, while a crashed bike starts straight away in Start. Once started, random idle
 * bursts play only below speed 20, and a crashed bike plays its crash clip on hard impacts.
 */
using UnityEngine;

[System.Serializable]
public class MotoSound : MonoBehaviour {
	
	public AudioClip sndIdleExplodBike;
	public AudioClip	crashedSound;
	public AudioClip fadeSound;
	public AudioClip	kickSound;
	public bool isCrashedBike = false;
	private float	timerLimit;
	private float	offsetTime;
	private Rigidbody bikeRB;
	private bool	isStarted;
	private bool	isStarting;
	private float	timer2;
	private float	offsetTime2;
	private bool isIngame;
	private bool playedOnce = true;
	private AudioSource myAudio;
	private ParticleEmitter smokeEmitter;
	public virtual void  Start (){
		isIngame = Application.loadedLevelName.Equals("Game");
		
		if (isCrashedBike) smokeEmitter = transform.Find("TRIAL/Smoke").particleEmitter;
		else smokeEmitter = transform.Find("Smoke").particleEmitter;
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		offsetTime = Time.time;
		timerLimit = Random.Range(0.5f, 2f);
		// Speed checks use the parent's rigidbody when there is a parent, otherwise this object's
		// own rigidbody.
		bikeRB = transform.parent != null ? transform.parent.rigidbody : rigidbody;
		if (isCrashedBike) {
			myAudio.Play();
			isStarted = true;
			isStarting = true;
		}
	}
	
	public virtual void  Update (){
		if(!Moto2.engineOn){
			myAudio.Stop();
			smokeEmitter.emit = false;
			playedOnce = false;
		}else{
			if(!playedOnce && !myAudio.isPlaying){
				playedOnce = true;
				myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
				smokeEmitter.emit = true;
			}
			// When more than timerLimit seconds have passed since the last burst, the clock resets
			// and a new limit is drawn. The first limit is 0.5 to 2 s and later ones are 2 to 4 s.
			// A burst then plays at a random 25 to 100% of the FX volume.
			if (isStarted && (Time.time - offsetTime) % 60 > timerLimit){
				offsetTime = Time.time;
				timerLimit = Random.Range(2f, 4f);
				if (!myAudio.isPlaying) myAudio.Play();
				if (bikeRB.velocity.magnitude < 20) myAudio.PlayOneShot(sndIdleExplodBike, Random.Range(GUISettingss.volumeFX * 0.25f, GUISettingss.volumeFX));
			}
			if (!isCrashedBike && !isStarted && GUISettingss.isPlayStarted) {
				if (!isStarting) {
					myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
					isStarting = true;
					offsetTime2 = Time.time;
				}
				
				timer2 = Time.time - offsetTime2;
				// The threshold is half the kick clip's length scaled by timeScale. For example, a
				// 2 s clip at timeScale 1 starts the engine loop after 1 s.
				if (timer2 % 60 > kickSound.length * Time.timeScale * 0.5f){
					myAudio.Play();
					isStarted = true;
				}
			}
		}
	}
	
	public virtual void PlayCrash () {
		audio.PlayOneShot(crashedSound, GUISettingss.volumeFX);
	}
	
	public virtual void PlayFade () {
		audio.PlayOneShot(fadeSound, GUISettingss.volumeFX);
	}

	public virtual void OnCollisionEnter ( Collision collision  ){
		if(isCrashedBike && collision.contacts.Length > 0) {
			ContactPoint contact = collision.contacts[0];
			// Only the speed along the first contact's normal counts, so a glancing hit can have a
			// high relative speed and still stay below 15.
			float impactVelocity = Vector3.Dot(collision.relativeVelocity, contact.normal.normalized);
			if (impactVelocity > 15)
				PlayCrash();
		}
	}
}
