/*
 * Holds a hinged trailer fixed and sized to its vehicle until play starts, then lets physics move
 * it. While running as a coroutine, Main plays a rolling sound at a rate tied to the trailer's
 * spin.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TrailerControl : MonoBehaviour {

	private HingeJoint myJoint;
	private Rigidbody myRigidbody;
	private Rigidbody myParentRB;
	private Transform myTransform;
	private Transform myParent;
	private AudioSource myAudio;
	private Vector3 myPos;
	private bool isInGame;
	private bool isBig;

	public virtual void Awake () 
	{		
		renderer.material = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetMaterial();
		myTransform = transform;
		myPos = myTransform.localPosition;
		myAudio = audio;
		// The vehicle root is two levels up; Update reads its scale to pick the mass setup.
		myParent = myTransform.parent.parent;
		myParentRB = myTransform.parent.rigidbody;
		myRigidbody = rigidbody;
		myJoint = (gameObject.GetComponent(typeof(HingeJoint)) as HingeJoint);
		isInGame = Application.loadedLevelName.Equals("Game");
	}

	public virtual void Update ()
	{
		if(!GUISettingss.isPlayStarted) 
		{
			myRigidbody.isKinematic = true;
			if(isInGame)myJoint.anchor = Vector3.zero;
			// Crossing scale 90 flips isBig so each change happens once: big multiplies masses by
			// 4 and 2, small undoes that with 0.25 and 0.5; exactly 90 changes nothing.
			if(myParent.localScale.x < 90 && isBig)
			{
				myJoint.anchor = Vector3.zero;
				myRigidbody.mass *= 0.25f;
				myParentRB.mass *= 0.5f;
				isBig = false;
			}
			else if(myParent.localScale.x > 90 && !isBig)
			{
				myJoint.anchor = Vector3.zero;
				myRigidbody.mass *= 4;
				myParentRB.mass *= 2;
				isBig = true;
			}
			myTransform.localPosition = myPos;
		}
		else 
		{
			if(myRigidbody.isKinematic) myRigidbody.isKinematic = false;
		}
	}

	public virtual IEnumerator Main ()
	{
		for(;;)
		{
			var vel = myRigidbody.angularVelocity.magnitude;
			if(vel > 0.1f)
			{
				// Higher spin gives shorter waits: velocity 1 waits 2.2 s, velocity 4 waits 0.7 s.
				yield return new WaitForSeconds( 2 / vel + 0.2f);
				myAudio.volume = GUISettingss.volumeFX;
				myAudio.pitch = Random.Range(0.9f, 1.1f);
				myAudio.PlayOneShot(audio.clip);
			}
			else
			{
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
}
