/*
 * Gives the bike the material from styles at index GUISettingss.bikeStyle. The material is applied
 * to each child Renderer, except those whose object name contains Dirt, Smoke, Glass or LightBeam.
 * If the styles array is empty, the component removes itself.
 */
using UnityEngine;

[System.Serializable]
public class StyleControl : MonoBehaviour {
	
	public Material[] styles;
	private bool hasChanged;
	
	// Use this for initialization
	public virtual void Start() {
		ChangeStyle(GUISettingss.bikeStyle);
	}
	
	// Change the bike materials to new style
	public virtual void ChangeStyle (int newStyle){
		Component[] materialHolders;
		
		// Only this component is destroyed, not the GameObject. newStyle must be a valid index
		// into styles.
		if (styles == null || styles.Length == 0)
			Destroy(this);
		else {
			materialHolders = gameObject.GetComponentsInChildren(typeof(Renderer));
			
			foreach (Component curMaterialHolder in materialHolders) {
				if (!curMaterialHolder.gameObject.name.Contains("Dirt")
				 && !curMaterialHolder.gameObject.name.Contains("Smoke")
				 && !curMaterialHolder.gameObject.name.Contains("Glass")
				 && !curMaterialHolder.gameObject.name.Contains("LightBeam"))
				(curMaterialHolder as Renderer).material = styles[newStyle];
			}
			
			hasChanged = true;
		}
		
	}
}
