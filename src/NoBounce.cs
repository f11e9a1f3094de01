/*
 * Each frame copies the parent collider's local rotation and local height onto this object, so it
 * follows the collider's tilt and vertical movement.
 */
using UnityEngine;

[System.Serializable]
public class NoBounce : MonoBehaviour {
	
	public GameObject parentCollider;
	private Transform myTransform;
	private bool isInGame;
	public virtual void Start() {
		myTransform = transform;
		isInGame = Application.loadedLevelName.Equals("Game");
	}
	
	// Update is called once per frame
	public virtual void Update () {
		myTransform.localRotation = parentCollider.transform.localRotation;
		// Local x and z stay unchanged; only the y value comes from parentCollider.
		myTransform.localPosition = new Vector3(myTransform.localPosition.x,
			parentCollider.transform.localPosition.y, myTransform.localPosition.z);
	}
}
