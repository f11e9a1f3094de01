/*
 * Records every child transform's local pose as text on one frame and writes it back on the next,
 * so each pose is reapplied one frame after it was sampled. InitScript must run before Update,
 * because it fills the transform list and sizes handParts to match. It also sets hasReset, so the
 * first Update samples the poses instead of restoring them.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class HandControl : MonoBehaviour {
	
	public string[] handParts;
	private Component[] theTransforms;
	
	private Transform tmpTransform;
	private int i;
	
	private bool hasReset;
	
	private string[] segments;

	// Use this for initialization
	public virtual void InitScript () {
		theTransforms = GetComponentsInChildren(typeof(Transform));
		handParts = new string[theTransforms.Length];
		hasReset = true;
	}
	
	// Update is called once per frame
	public virtual void Update() {
		
		if (!hasReset) {
			hasReset = true;

			//Seteo de datos
			for (i = 0; i < theTransforms.Length; i++) {
				tmpTransform = theTransforms[i] as Transform;
				
				// Each entry holds six '*'-separated numbers in the order the else branch writes
				// them: position x, y, z, then Euler angles x, y, z.
				segments = handParts[i].Split("*"[0]);

				tmpTransform.localPosition = new Vector3(
					UnityBuiltins.parseFloat(segments[0]),
					UnityBuiltins.parseFloat(segments[1]),
					UnityBuiltins.parseFloat(segments[2])
				);
				
				Vector3 tmpVector3 = new Vector3(
					UnityBuiltins.parseFloat(segments[3]),
					UnityBuiltins.parseFloat(segments[4]),
					UnityBuiltins.parseFloat(segments[5])
				);
				
				// Quaternion is a struct, so the Euler angles are set on a local copy, which must
				// then be assigned back to take effect.
				var rotQ = tmpTransform.localRotation;
				rotQ.eulerAngles = tmpVector3;
				tmpTransform.localRotation = rotQ;
			}
			
		} else {
			for (i = 0; i < theTransforms.Length; i++) {
				tmpTransform = theTransforms[i] as Transform;
				
				handParts[i] = "" + tmpTransform.localPosition.x + "*"
												+ tmpTransform.localPosition.y + "*"
												+ tmpTransform.localPosition.z + "*"
												+ tmpTransform.localRotation.eulerAngles.x + "*"
												+ tmpTransform.localRotation.eulerAngles.y + "*"
												+ tmpTransform.localRotation.eulerAngles.z;
			}

			hasReset = false;
		}
	}
}
