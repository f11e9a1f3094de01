/*
 * Shows and positions a flat-tire mesh under one wheel. While the matching Moto2 popped flag is
 * set and that wheel touches ground, the renderer is enabled and each LateUpdate snaps the object
 * to its parent and aligns it to the stored contact rotation. Leaving the ground hides it again.
 * Start must run first to cache the transform and parent, and to choose front or rear from the
 * object's name.
 */
using System;

[Serializable]
public class FlatTireControl : UnityEngine.MonoBehaviour
{
	private bool hasShown = false;
	
	private bool isBackWheel;
	
	private UnityEngine.Transform myTransform;
	
	private UnityEngine.Transform myParent;
	
	private UnityEngine.Quaternion constRot;
	
	private bool isInGame;
		
	public virtual  void  Start()
	{
		this.myTransform = transform;
		this.myParent = myTransform.parent;
		this.constRot = UnityEngine.Quaternion.Euler(0, 90, 0);
		this.isBackWheel = this.gameObject.name.Contains("Trase"); 
		this.isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");		
	}
	
	public virtual  void  LateUpdate()
	{
		
		if(!GUISettingss.isCameraReady)
			return;
			
		if(hasShown)
		{
			myTransform.position = this.myParent.position;		
			myTransform.rotation = isBackWheel ? Moto2.rearRot : Moto2.frontRot;
			
			if(isBackWheel)
			{
				// Keeps only the surface tilt, moved from z into x, and fixes yaw at 90 degrees;
				// the front branch negates the tilt.
				UnityEngine.Vector3 angles = new UnityEngine.Vector3(myTransform.localRotation.eulerAngles.z, 90, 0);
				UnityEngine.Quaternion rot = myTransform.localRotation;
				rot.eulerAngles = angles;
				myTransform.localRotation = rot;
			}
			else
			{
				UnityEngine.Vector3 angles = new UnityEngine.Vector3(-myTransform.localRotation.eulerAngles.z, 90, 0);
				UnityEngine.Quaternion rot = myTransform.localRotation;
				rot.eulerAngles = angles;
				myTransform.localRotation = rot;
			}
		}
		
		// Show Flat Tire        
		if(!hasShown)
		if((!isBackWheel && Moto2.frontPopped && !Moto2.isFrontOnAir) || (isBackWheel && Moto2.rearPopped && !Moto2.isRearOnAir))
		{
			hasShown = true;
			myTransform.gameObject.renderer.enabled = true;
			
		}
		
		if(hasShown)
		if((!isBackWheel && Moto2.isFrontOnAir) || (isBackWheel && Moto2.isRearOnAir))
		{
			hasShown = false;
			myTransform.gameObject.renderer.enabled = false;
		}
	}
	
	public virtual void Main()
	{
	}
}
