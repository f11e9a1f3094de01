/*
 * At start, recolors every child renderer for the rider style index in GUISettingss, picking
 * materials from styles1 and, for two-material renderers, also from styles2.
 */
using UnityEngine;
using System;

[Serializable]
public class StyleControlPilot : MonoBehaviour {

	public Material[] styles1;
	public Material[] styles2;
	
	public virtual void Start () {
		
		ChangeStyle(GUISettingss.riderStyle);
		
	}
	
	
	public virtual void ChangeStyle (int newStyle ) {
		
		// With no styles1 entries, the component removes itself instead of recoloring.
		if(styles1 == null || styles1.Length == 0) Destroy(this);
		
		else {
		
			Component[] comps = gameObject.GetComponentsInChildren(typeof(Renderer));
			
			foreach(Renderer comp in comps) {
				// Renderers with any other material count are left unchanged.
				if(comp.materials.Length == 1) comp.material = styles1[newStyle];
				if(comp.materials.Length == 2) comp.materials = new Material[] {styles1[newStyle], styles2[newStyle]};
			}
		
		}
		
	}
	
	
	public virtual void Main ()
	{
		
	}

}
