/*
 * Pushes non-kinematic bodies touching the treadmill along its negative right axis, except during
 * replay, and switches the collider back to solid whenever it was left as a trigger.
 */
using UnityEngine;

[System.Serializable]
public class TreadmillHelper : MonoBehaviour {

	public TreadmillHelper () 
	{
		torqueForce = 4000f;
	}

	private Transform myTransform;
	private Collider myCollider;
	private float torqueForce;

	public virtual void Start ()
	{
		myTransform = transform;
		myCollider = collider;
	}

	public virtual void Update ()
	{
		// Outside replay the collider must be solid, or OnCollisionStay would not fire.
		if(myCollider.isTrigger == true && !GUISettingss.isOnReplay) 
		{
			myCollider.isTrigger = false;
		}
	}

	public virtual void OnCollisionStay (Collision collision)
	{
		if(!GUISettingss.isOnReplay)
		{
			if (collision.rigidbody != null && !collision.rigidbody.isKinematic && collision.contacts != null && collision.contacts.Length != 0)
			{
				// On layer 11, bodies whose names hold one of the listed parts get the base 4000
				// force; any other layer-11 body gets ten times that, 40000.
				if(collision.gameObject.layer == 11)
				{
					string objectName = collision.gameObject.name;
					if(objectName.Contains("TORSO") || objectName.Contains("TRIAL") || objectName.Contains("DER") 
	                    || objectName.Contains("IZQ") || objectName.Contains("CADE") || objectName.Contains("CABE")
						|| objectName.Contains("Wheel")) collision.rigidbody.AddForceAtPosition(-myTransform.right * torqueForce , collision.contacts[0].point);
					else collision.rigidbody.AddForceAtPosition(-myTransform.right * torqueForce*10 , collision.contacts[0].point);
				}
				else 
				{
					collision.rigidbody.AddForceAtPosition(-myTransform.right * torqueForce , collision.contacts[0].point);
				}
			}
		}
	}

	public virtual void Main ()
	{	
	}
}
