/*
 * Mirrors the rear-wheel script for the front wheel: collisions clear Moto2.isFrontOnAir and exit
 * sets it. While the front tire is popped, the first contact normal becomes Moto2.frontRot, the
 * rotation turning world up onto that surface.
 */
using System;

[Serializable]
public class FrontWheel : UnityEngine.MonoBehaviour
{
	public virtual  void  Start()
	{
		UnityEngine.MeshCollider wheelCollider = (UnityEngine.MeshCollider)this.GetComponent(typeof(UnityEngine.MeshCollider));
		
		if(Moto2.frontPopped && wheelCollider != null)
		{
			transform.localScale = new UnityEngine.Vector3(0.27f, this.transform.localScale.y, this.transform.localScale.z);
			
			transform.localScale = new UnityEngine.Vector3(this.transform.localScale.x, 0.27f, this.transform.localScale.z);
		}
		
	}
	
	public virtual  void  OnCollisionEnter(UnityEngine.Collision collision)
	{
		Moto2.isFrontOnAir = false;
	}
	
	public virtual  void  OnCollisionStay(UnityEngine.Collision collision)
	{
		if(Moto2.isFrontOnAir)
		Moto2.isFrontOnAir = false;
		
		if(!Moto2.frontPopped)
		return;
		
		// Without contact points there is no normal to read, so the last rotation is kept.
		if(collision.contacts.Length == 0)
		return;
		
		Moto2.frontRot = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
	} 
	
	public virtual  void  OnCollisionExit(UnityEngine.Collision collision)
	{
		Moto2.isFrontOnAir = true;
	}
	
	public virtual void Main()
	{
	}
}
