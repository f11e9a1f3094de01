/*
 * Runs the rear wheel's dust particles, tyre sounds and ground-contact state. The collision
 * callbacks track whether the wheel touches layer 10 or 11 objects, and Update turns that state
 * into particles and audio. Start finds the Moto2 component, tints both particle materials by
 * terrain index and marks index 3 as a wood track. The callbacks also write Moto2's static
 * isRearOnAir and, while Moto2.rearPopped is set, rearRot. Update switches to the flat-wheel clip
 * the first time rearPopped is seen.
 */
using UnityEngine;

[System.Serializable]
public class ParticleControl : MonoBehaviour {
	
	public ParticleEmitter bikeParticleEmitter;
	public ParticleEmitter dustEmitter;
	public AudioClip wheelSound;
	public AudioClip flatWheelSound;
	public AudioClip dirtskidSound;
	public AudioClip roadskidSound;
	public int tempContacts;
	
	/// <summary>
	/// Limits the dust's sideways local velocity in both directions.
	/// </summary>
	private float	maxParticleSpeed	=	20;
	private bool	isWoodTrack;
	private bool 	isOnTrack;
	private bool	isOnSolid;
	private ParticleRenderer patRenderer;
	private ParticleRenderer dustRenderer;
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;
	
	private AudioSource myAudio;
	private bool soundChanged;
	private float offsetTime;
	
	private Moto2 moto2;
	
	public virtual void Start () {
		bikeParticleEmitter.emit = false;
		dustEmitter.emit = false;
		(dustEmitter.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer).maxParticleSize = 2;
		
		(bikeParticleEmitter.transform.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator).force = new Vector3(0 , -6 , 0);
		
		(dustEmitter.transform.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator).force = new Vector3(0 , -6 , 0);
		(dustEmitter.transform.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator).sizeGrow = 0.5f;
		
		myTransform = transform;
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.clip = wheelSound;
		
		Transform tmpParent = transform;
		// The walk starts at this object itself and stops at the first object whose name contains
		// "Moto".
		while (!tmpParent.name.Contains("Moto")) {
			tmpParent = tmpParent.parent;
		}
		
		moto2 = tmpParent.gameObject.GetComponent(typeof(Moto2)) as Moto2;
		tmpParent = null;
		
		int terraIndex = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetTerrainIndex();
		
		isWoodTrack = terraIndex == 3;
		
		patRenderer = (bikeParticleEmitter.GetComponent(typeof(ParticleRenderer))) as ParticleRenderer;
		dustRenderer = (dustEmitter.GetComponent(typeof(ParticleRenderer))) as ParticleRenderer;
		
		// Indices 0 to 2 each get their own tint, and any other index keeps the materials'
		// existing tint.
		if (terraIndex == 0) dustRenderer.material.SetColor("_TintColor", new Color(0.545f, 0.345f, 0.192f, 0.188f));
		if (terraIndex == 1) dustRenderer.material.SetColor("_TintColor", new Color(0.827f, 0.796f, 0.686f, 0.188f));
		if (terraIndex == 2) dustRenderer.material.SetColor("_TintColor", new Color(1f, 0.761f, 0.486f, 0.118f));
		
		if (terraIndex == 0) patRenderer.material.SetColor("_TintColor", new Color(0.172f, 0.098f, 0.043f, 0.5f));
		if (terraIndex == 1) patRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		if (terraIndex == 2) patRenderer.material.SetColor("_TintColor", new Color(0.627f, 0.478f, 0.286f, 0.5f));
		myRigidbody = rigidbody;
		isInGame = Application.loadedLevelName.Equals("Game");
	}

	
	public virtual void Update (){
		if (isOnTrack && !isWoodTrack)
		{
			// Dust is emitted only while the wheel spins faster than 4 rad/s and the throttle
			// magnitude is above 0.6.
			if (Mathf.Abs(myRigidbody.angularVelocity.magnitude) > 4 && Mathf.Abs(Moto2.motorInput) > 0.6f) dustEmitter.emit = true;
			else dustEmitter.emit = false;
			
			Vector3 dustVelocity = dustEmitter.localVelocity;
			// Dust is thrown sideways at five times the wheel's Z spin, clamped to ±20. For
			// example, a spin of 6 gives 30, which is clamped to 20, and the emission rate becomes
			// 10 + 30 = 40.
			dustVelocity.x = Mathf.Clamp(myRigidbody.angularVelocity.z * 5, -maxParticleSpeed, maxParticleSpeed);
			dustEmitter.localVelocity = dustVelocity;
			dustEmitter.minEmission = 10 + Mathf.Abs(myRigidbody.angularVelocity.z) * 5;
			dustEmitter.maxEmission = 10 + Mathf.Abs(myRigidbody.angularVelocity.z) * 5;
			
			if (Mathf.Abs(myRigidbody.angularVelocity.magnitude) > 0.5f)
			{
				// audio and myAudio are the same source. While the clip is still unchanged, the
				// 0.6 factor below overrides this 0.1 factor; after the flat-tyre switch, only
				// this quieter 0.1 factor applies.
				audio.volume = Mathf.Abs(myRigidbody.angularVelocity.magnitude) * 0.1f * GUISettingss.volumeFX;
				if (!soundChanged) {
					myAudio.volume = Mathf.Abs(myRigidbody.angularVelocity.magnitude) * 0.6f * GUISettingss.volumeFX;
					if (Mathf.Abs(myRigidbody.angularVelocity.magnitude) > 4 && Mathf.Abs(Moto2.motorInput) > 0.6f) myAudio.clip = dirtskidSound;
					else myAudio.clip = wheelSound;
				}
				if (!myAudio.isPlaying) myAudio.Play();
			}
			else
			{
				myAudio.Stop();
				audio.volume = GUISettingss.volumeFX;
			}
		}
		
		// On solid ground, the road-skid pitch follows the spin at one eighth per rad/s, so a spin
		// of 8 gives pitch 1. The pitch is set only once the clip is already playing.
		if (isOnSolid && !soundChanged) {
			if (Mathf.Abs(myRigidbody.angularVelocity.magnitude) > 4 && Mathf.Abs(Moto2.motorInput) > 0.6f) {
				if (myAudio.clip != roadskidSound) myAudio.clip = roadskidSound;
				myAudio.volume = Mathf.Abs(myRigidbody.angularVelocity.magnitude) * 0.7f * GUISettingss.volumeFX;
				if (myAudio.isPlaying) myAudio.pitch = Mathf.Abs(myRigidbody.angularVelocity.magnitude)*0.125f;
				if (!myAudio.isPlaying) myAudio.Play();
			} else {
				myAudio.Stop();
				myAudio.volume = GUISettingss.volumeFX;
				myAudio.pitch = 1;
			}
		}
		
		// The clip switches to the flat sound exactly once, and playback resumes only if something
		// was playing before the switch.
		if (!soundChanged && Moto2.rearPopped)
		{
			soundChanged = true;
			bool isPlaying = false;
			if (myAudio.isPlaying)
			{
				myAudio.Stop();
				myAudio.pitch = 1;
				isPlaying = true;
			}
			
			myAudio.clip = flatWheelSound;
			
			if (isPlaying) myAudio.Play();
		}

		// After more than one second off both kinds of ground, the wheel goes silent. offsetTime
		// is stamped when track contact ends.
		if (!isOnTrack && !isOnSolid && Time.time - offsetTime > 1)
		{
			dustEmitter.emit = false;
			myAudio.Stop();
			myAudio.pitch = 1;
		}
	}

	public virtual void OnCollisionEnter (Collision collision)
	{
		if (GUISettingss.isOnReplay || moto2 == null) return;
		// Because && binds tighter than ||, layer 10 counts as track on non-wood tracks, and after
		// the tyre sound has changed, layer 10 or 11 counts on any track.
		if (soundChanged && (collision.gameObject.layer == 10 || collision.gameObject.layer == 11) || !isWoodTrack && collision.gameObject.layer == 10) isOnTrack = true;
		
		// These conditions group the same way: layer 11 always counts as solid, layer 10 counts
		// only on a wood track, and any other collision clears isOnSolid.
		if (isWoodTrack && collision.gameObject.layer == 10 || collision.gameObject.layer == 11) isOnSolid = true;
		else isOnSolid = false;
		
		Moto2.isRearOnAir = false;
	}
	
	public virtual void OnCollisionStay ( Collision collision  ){
		if (moto2 == null) return;
		if(Moto2.isRearOnAir) Moto2.isRearOnAir = false;
		if(!Moto2.rearPopped)
			return;
		if(collision.contacts.Length == 0)	return;
		tempContacts = collision.contacts.Length;
		// The rear orientation follows the first contact normal. For example, a straight-up normal
		// gives the identity rotation.
		Moto2.rearRot = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
	}

	
	public virtual void OnCollisionExit ( Collision collision  ){
		if (moto2 == null) return;
		if (GUISettingss.isOnReplay) return;
		if (soundChanged && (collision.gameObject.layer == 10 || collision.gameObject.layer == 11) || !isWoodTrack && collision.gameObject.layer == 10)
		{
			isOnTrack = false;
			offsetTime = Time.time;
		}
		
		if (isWoodTrack && collision.gameObject.layer == 10 || collision.gameObject.layer == 11) isOnSolid = false;
		// Any exit, even from an unrelated object, marks the rear as airborne until the next enter
		// or stay callback clears it.
		Moto2.isRearOnAir = true;
	}
}
