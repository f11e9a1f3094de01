/*
 * Copies each TextAsset under Resources/Tracks into the original-tracks folder as <name>.trk,
 * unless that file already exists. It then refreshes TrackRepository's local lists and sets
 * copyDone.
 */
using System;
using System.IO;
using UnityEngine;

// Intro: copies the shipped original tracks (Resources/Tracks/*.trk) into Tracks/Original, keeping copies already there.
[Serializable]
public class Splash : MonoBehaviour
{
	[NonSerialized]
	public static bool copyDone;

	public virtual void Start()
	{
		copyDone = false;
		string folder = Track.GetDirectoryPath(Track.ORIGINAL_TYPE);
		foreach (UnityEngine.Object asset in Resources.LoadAll("Tracks")) {
			TextAsset track = asset as TextAsset;
			if (track == null) continue;
			string file = Path.Combine(folder, track.name + ".trk");
			if (!File.Exists(file)) File.WriteAllBytes(file, track.bytes);
		}
		TrackRepository.Instance.LoadLocalLists();
		copyDone = true;
	}
}
