/*
 * Scrolls the belt texture and plays the roller sound while play runs, or during playback in the
 * Game scene, and stops the sound otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TreadmillTexture : MonoBehaviour {
	
	public float movSpeed = 0;

	private Renderer myRenderer;
	private Material[] myMaterials;
	private Vector2 offsetVect;
	private AudioSource myAudio;
	private bool isInGame;

	public virtual void Start ()
	{
		myRenderer = renderer;
		offsetVect = Vector2.zero;
		isInGame = Application.loadedLevelName.Equals("Game");
		myAudio = (transform.Find("Rodillo 2").gameObject.GetComponent(typeof(AudioSource)) as AudioSource);
	}

	public virtual void Update ()
	{
		myAudio.volume = GUISettingss.volumeFX;
		// && binds before ||, so playback counts only in the Game scene.
		if(GUISettingss.isPlayStarted || isInGame && Recorder.Instance.IsPlayback) 
		{
			if(!myAudio.isPlaying) myAudio.Play();
			myMaterials = myRenderer.materials;
			// The offset grows by movSpeed per second; materials[1] is scrolled, so the renderer
			// needs at least two materials.
			offsetVect.y += Time.deltaTime*movSpeed;
			myMaterials[1].SetTextureOffset("_MainTex", offsetVect);
			myMaterials[1].SetTextureOffset("_BumpMap", offsetVect);
		}
		else if(myAudio.isPlaying) myAudio.Stop();
	}

	public virtual void Main ()
	{	
	}

}
