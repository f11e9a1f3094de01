/*
 * Loads a scene from the tab bar, or loads "Game" when another script sets gotoGame. SaveSettings
 * writes every listed GUISettingss value to PlayerPrefs. SaveSettings runs before the gotoGame
 * jump but not before tab switches.
 */
using System;
using UnityEngine;

// The tab bar at the top of About, Settings, Game and Editor. While the 3DM build is locked only About can be chosen.
[Serializable]
public class GUINavegation : MonoBehaviour
{
	[NonSerialized]
	public static bool paused;

	[NonSerialized]
	public static bool gotoGame;

	[NonSerialized]
	public static string[] screens = new string[] {
		"Game",
		"Settings",
		"Editor",
		"About"
	};

	public virtual void Update()
	{
		if (gotoGame) {
			// The flag is cleared first so that the save and the load run once per request.
			gotoGame = false;
			SaveSettings();
			Application.LoadLevel("Game");
		}
	}

	public virtual void OnGUI()
	{
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
		GUI.skin = null;
		bool locked = GUIAbout.appStore == AppStore.TresDm && !GUIAbout.unlocked;
		// Tabs are 120 wide at a 130 step from widthLimit/2-260; with a widthLimit of 960 they
		// start at 220, 350, 480 and 610.
		for (int i = 0; i < screens.Length; i++) {
			GUI.enabled = !locked || screens[i] == "About";
			// Pressing the tab of the scene already loaded does nothing.
			if (GUI.Button(new Rect(GUISettingss.widthLimit / 2 - 260 + i * 130, 5, 120, 40), LanguageManager.GetText(screens[i])) && screens[i] != Application.loadedLevelName) {
				Application.LoadLevel(screens[i]);
			}
		}
		GUI.enabled = true;
	}

	public static void SaveSettings()
	{
		PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
		PlayerPrefs.SetString("Track", GUISettingss.trackName);
		PlayerPrefs.SetInt("TrackType", GUISettingss.trackType);
		PlayerPrefs.SetInt("Terrain", GUISettingss.selectedTerrain);
		PlayerPrefs.SetInt("ShowInstructions", GUISettingss.showInstructions ? 1 : 0);
		PlayerPrefs.SetInt("ShowControls", GUISettingss.showControls ? 1 : 0);
		PlayerPrefs.SetInt("InvertControls", GUISettingss.invertControls ? 1 : 0);
		PlayerPrefs.SetInt("HorizontalControls", GUISettingss.horizControls ? 1 : 0);
		PlayerPrefs.SetInt("AccelerometerControl", GUISettingss.accelControl ? 1 : 0);
		PlayerPrefs.SetInt("FastRender", GUISettingss.fastRender ? 1 : 0);
		PlayerPrefs.SetInt("Rider", GUISettingss.pilot);
		PlayerPrefs.SetInt("Bike", GUISettingss.bike);
		PlayerPrefs.SetInt("RiderStyle", GUISettingss.riderStyle);
		PlayerPrefs.SetInt("BikeStyle", GUISettingss.bikeStyle);
		PlayerPrefs.SetInt("AnalogControl", GUISettingss.analogControl ? 1 : 0);
		PlayerPrefs.SetInt("FasterRender", GUISettingss.fasterRender ? 1 : 0);
		PlayerPrefs.SetInt("Language", GUISettingss.defaultLanguage);
		// Rated track names are joined with newlines, skipping null, empty and non-string entries;
		// e.g. "A", "", "B" give "A\nB".
		string rated = string.Empty;
		if (GUISettingss.ratedTracks != null)
			for (int i = 0; i < GUISettingss.ratedTracks.length; i++) {
				string name = GUISettingss.ratedTracks[i] as string;
				if (string.IsNullOrEmpty(name)) continue;
				rated += (rated.Length > 0 ? "\n" : string.Empty) + name;
			}
		PlayerPrefs.SetString("RatedTracks", rated);
		// Save forces the preferences to storage now, not only on quit.
		PlayerPrefs.Save();
	}
}
