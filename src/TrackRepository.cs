/*
 * Fills the track name lists in GUISettingss. Originals come from Resources asset names and custom
 * tracks from .trk files, both with underscores shown as spaces. The online list comes from
 * "name|..." lines parsed by ProcessTrackList, which also keeps the full lines in LongTrackList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The track lists: originals (shipped in Resources/Tracks), online (tracks.txt) and custom (Tracks/Custom).
[Serializable]
public class TrackRepository
{
	[NonSerialized]
	private static TrackRepository instance;

	public string[] LongTrackList = new string[0];
	public bool IsTaskComplete = true;

	public static TrackRepository Instance {
		get {
			if (instance == null) instance = new TrackRepository();
			// Every access rescans the resources and the custom folder.
			instance.LoadLocalLists();
			return instance;
		}
	}

	public TrackRepository()
	{
		if (GUISettingss.onlineTrackList == null) GUISettingss.onlineTrackList = new string[0];
	}

	public void LoadLocalLists()
	{
		List<string> names = new List<string>();
		foreach (UnityEngine.Object asset in Resources.LoadAll("Tracks"))
			names.Add(asset.name.Replace("_", " "));
		GUISettingss.trackList = names.ToArray();
		names.Clear();
		string[] files = Directory.GetFiles(Track.GetDirectoryPath(Track.CUSTOM_TYPE), "*.trk");
		// Ordinal sorting gives a culture-independent order; e.g. "B.trk" sorts before "a.trk".
		System.Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
			names.Add(Path.GetFileNameWithoutExtension(file).Replace("_", " "));
		GUISettingss.customTrackList = names.ToArray();
	}

	public string[] GetOnlineTrackList()
	{
		string file = Path.Combine(new Track().GetOfflineDirectoryPath(), "tracks.txt");
		// Returns null without tracks.txt; ProcessTrackList treats null as an empty list.
		if (!File.Exists(file)) return null;
		return File.ReadAllText(file).Split('\n');
	}

	public void ProcessTrackList(string[] lines)
	{
		// IsTaskComplete is false only while the lists are rebuilt.
		IsTaskComplete = false;
		List<string> longList = new List<string>();
		List<string> names = new List<string>();
		if (lines != null)
			foreach (string raw in lines) {
				string line = raw == null ? string.Empty : raw.Trim();
				// Blank lines and lines without '|' are skipped, so LongTrackList and the names
				// stay index-aligned.
				if (line.Length == 0 || line.IndexOf('|') < 0) continue;
				longList.Add(line);
				// For example, "Hill Run | 12" yields the name "Hill Run".
				names.Add(line.Split('|')[0].Trim());
			}
		LongTrackList = longList.ToArray();
		GUISettingss.onlineTrackList = names.ToArray();
		IsTaskComplete = true;
	}
}
