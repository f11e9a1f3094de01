/*
 * Plays rider voice and impact sounds on this object's AudioSource. Bone-hit sounds are capped per
 * component, and a pain cry plays at most once every 6 seconds. Cough pitch depends on
 * GUISettingss.pilot. The static boneTime and painTime are shared by all instances and reset by
 * each Start.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RiderSound : MonoBehaviour
{
	[NonSerialized]
	public static float boneTime;

	[NonSerialized]
	public static float painTime;

	public AudioClip[] painSounds;

	public AudioClip boneSoundClip;

	public AudioClip coughSound;

	private int bounescounter;

	/// <summary>
	/// After 10 calls to PlayPainSound, further calls do nothing for the life of this component.
	/// </summary>
	private int maxBreakBones = 10;

	private AudioSource myAudio;

	private bool hasCoughed;

	private bool isInGame;

	private int painIndex;

	public virtual void Start()
	{
		isInGame = Application.loadedLevelName.Equals("Game");
		myAudio = audio;
		bounescounter = 0;
		boneTime = Time.time;
		painTime = Time.time;
	}

	public virtual void PlayPainSound()
	{
		if (bounescounter < maxBreakBones)
		{
			boneTime = Time.time;
			// PlayOneShot uses the pitch the shared source has at that moment, so each clip's
			// pitch is set just before it plays.
			myAudio.pitch = Random.Range(0.8f, 1f);
			myAudio.PlayOneShot(boneSoundClip, GUISettingss.volumeFX);
			bounescounter++;
			// Example: if painTime is 3, a cry plays only on a call after t = 9. Bone sounds in
			// between still play.
			if (Time.time > painTime + 6f)
			{
				painTime = Time.time;
				if (GUISettingss.pilot < 2)
				{
					myAudio.pitch = Random.Range(0.8f, 0.9f);
				}
				else
				{
					myAudio.pitch = Random.Range(0.95f, 1.05f);
				}
				painIndex = Random.Range(0, painSounds.Length);
				myAudio.PlayOneShot(painSounds[painIndex], GUISettingss.volumeFX);
			}
		}
	}

	public virtual void PlayCough()
	{
		// Plays only on the first call per component, whereas PlayCough2 has no such guard.
		if (!hasCoughed)
		{
			hasCoughed = true;
			if (GUISettingss.pilot < 2)
			{
				myAudio.pitch = Random.Range(0.8f, 0.9f);
			}
			else
			{
				myAudio.pitch = Random.Range(1f, 1.1f);
			}
			myAudio.PlayOneShot(coughSound, GUISettingss.volumeFX);
		}
	}

	public virtual void PlayCough2()
	{
		if (GUISettingss.pilot < 2)
		{
			myAudio.pitch = Random.Range(0.8f, 0.9f);
		}
		else
		{
			myAudio.pitch = Random.Range(1f, 1.1f);
		}
		myAudio.PlayOneShot(coughSound, GUISettingss.volumeFX);
	}
}
