/*
 * Removes the ghost bike and clears GUISettingss.isGhostByke when a ray cast straight up hits a
 * child of ColliderContainer, or when GUISettingss.lineEnded is false.
 */
using System;

[Serializable]
public class GhostControl : UnityEngine.MonoBehaviour
{
	public virtual  void  Update()
	{
		UnityEngine.RaycastHit hit;
	
		if(UnityEngine.Physics.Raycast(transform.position, UnityEngine.Vector3.up, out hit) && hit.transform.parent && hit.transform.parent.gameObject.name == "ColliderContainer")
		{
			GUISettingss.isGhostByke = false;
			UnityEngine.Object.Destroy(this.gameObject);
		}
		
		// Delete Ghost Bike
		if(!GUISettingss.lineEnded)
		{
			GUISettingss.isGhostByke = false;
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
	
	public virtual void Main()
	{
	}
}
