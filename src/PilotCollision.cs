/*
 * Marks the rider as crashed by setting flags on the RiderAnimControl found on root. A crash is
 * triggered by the torso tilting too far, by touching certain colliders or layers, by a hard
 * enough impact, or by DieFromGas. Update also keeps the body inside fixed x and y limits and
 * stops it at those edges. Once the rider has crashed, collisions with objects on other layers
 * play the head's pain sound.
 */
using UnityEngine;

[System.Serializable]
public class PilotCollision : MonoBehaviour {
	
	public GameObject root;
	public float maxMommentum;
	
	private GameObject head;
	private RiderAnimControl animcontrol;
	private RiderSound headsound;
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;
	private bool imTorso;
	
	public virtual void Start() {
		imTorso = name.Contains("TORSO");
		myTransform = transform;
		head =  root.transform.Find("CADERA/TORSO/HOMBROS/CABEZA").gameObject;
		animcontrol = root.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
		headsound = head.GetComponent(typeof(RiderSound)) as RiderSound;
		// The threshold is doubled once here, so an inspector value of 50 is compared as 100.
		maxMommentum = maxMommentum * 2;
		myRigidbody = rigidbody;
		isInGame = Application.loadedLevelName.Equals("Game");
	}
	
	public virtual void Update() {
		// Only the torso checks its tilt, and only before a crash. eulerAngles.x is reported in
		// the range 0 to 360, so a backward tilt read as 300 also passes the test.
		if (!animcontrol.isCrashed && imTorso)
			if (myTransform.localRotation.eulerAngles.x > 70)  {
				animcontrol.wasPilotTouched = true;
				animcontrol.isCrashed = true;
			}
		
		// After GUISettingss reports a crash, the part moves to layer 0, which changes the layer
		// comparisons made in OnCollisionEnter.
		if (GUISettingss.isPilotCrashed && gameObject.layer != 0) gameObject.layer = 0;
		// These checks clamp y to the range -1500 to 3000 and x to the range -2550 to 2550, and
		// they zero the velocity so the body does not keep pushing past the limit.
		if (myTransform.position.y > 3000) {
			myTransform.rigidbody.velocity = Vector3.zero;
			myTransform.position = new Vector3(myTransform.position.x, 3000, myTransform.position.z);
		}
		if (myTransform.position.y < -1500) {
			myTransform.rigidbody.velocity = Vector3.zero;
			myTransform.position = new Vector3(myTransform.position.x, -1500, myTransform.position.z);
		}
		if (myTransform.position.x < -2550) {
			myTransform.rigidbody.velocity = Vector3.zero;
			myTransform.position = new Vector3(-2550, myTransform.position.y, myTransform.position.z);
		}
		if (myTransform.position.x > 2550) {
			myTransform.rigidbody.velocity = Vector3.zero;
			myTransform.position = new Vector3(2550, myTransform.position.y, myTransform.position.z);
		}
		
	}
	
	public virtual void OnCollisionEnter ( Collision collision  ){
		
		if (GUISettingss.isOnReplay) return;
		
		if (collision.gameObject.name.Contains("Collider")
			&& (collision.transform.parent.name.Contains("Start2") || collision.transform.parent.name.Contains("End"))) {
			if (!animcontrol.isCrashed)
			{
				animcontrol.wasPilotTouched = true;
				animcontrol.isCrashed = true;
			}
		} else if (collision.gameObject.layer == 10 || collision.gameObject.layer == 12) {
			if (!animcontrol.isCrashed) {
				animcontrol.wasPilotTouched = true;
				animcontrol.isCrashed = true;
			}
		} else if (collision.gameObject.layer != gameObject.layer) {
			// Layer 11 objects whose parent name contains "Mina" are ignored completely, so the
			// pain sound below is skipped as well.
			if (collision.gameObject.layer == 11 && collision.gameObject.transform.parent.name.IndexOf("Mina") != -1) return;
			float myMass = rigidbody.mass;
			float otherMass = collision.rigidbody != null ? collision.rigidbody.mass : 0;
			
			// Static colliders count as mass 0, so the larger mass wins. For example, masses 70
			// and 10 at a speed of 3 give 210.
			float colMomentum = Mathf.Max(myMass, otherMass) * collision.relativeVelocity.magnitude;
			
			if (!animcontrol.isCrashed && colMomentum > maxMommentum) {
				animcontrol.wasPilotTouched = true;
				animcontrol.isCrashed = true;
			}
		}
		
		// This check runs after the crash test, so the hit that causes the crash also plays the
		// sound.
		if (animcontrol.isCrashed && collision.gameObject.layer != gameObject.layer) headsound.PlayPainSound();
		
	}
	
	/// <summary>
	/// This only has an effect before a crash, and it additionally sets isSuicide.
	/// </summary>
	public virtual void DieFromGas () {
		if (animcontrol.isCrashed == false)
		{
			animcontrol.wasPilotTouched = true;
			animcontrol.isCrashed = true;
			animcontrol.isSuicide = true;
		}
	}
}
