using UnityEngine;
using System.Collections;

[System.Serializable]
public class Loading : MonoBehaviour
{
	public Loading ()
	{
	}

	public void Start ()
	{
		StartCoroutine (LoadGame());
	}

	public IEnumerator LoadGame ()
	{
		// Waits one frame before switching scenes, so this scene gets to update once.
		yield return null;
		// Replaces the current scene with the one named Game.
		Application.LoadLevel("Game");
	}

	public void Main ()
	{
	}
}
