/*
 * These tests drive the Settings scene, loaded behind the intro by StartAt, with clicks at fixed
 * screen points, key presses and control labels. They then check the static GUISettingss fields,
 * the preview objects and the files under the test's data folder. Before a start, a test seeds
 * data/Tracks/Online or Custom with shipped track files or plain text, so it controls what the
 * cache holds. Server availability is switched through the environment variable, and Restart
 * between starts gives a fresh launch that keeps the saved files.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// The Settings menu loaded behind the intro, driven with the mouse and keys (positions of the 1280x720 screen).
public class SettingsTests : GameTest
{
	/// <summary>
	/// The three tabs lie on the row y 270. The arrows and the thumbnail below share the row y 450.
	/// </summary>
	const string OriginalTab = "clickat 450 270", OnlineTab = "clickat 550 270", CustomTab = "clickat 650 270";
	const string Left = "clickat 415 450", Right = "clickat 685 450", Thumbnail = "clickat 550 450";

	/// <summary>
	/// CreateDirectory returns the existing folder when it is already there, so a test may call
	/// this both before and after the start.
	/// </summary>
	string Folder(string kind) { return Directory.CreateDirectory(Path.Combine(data, "Tracks", kind)).FullName; }

	static string Shipped(string name, string author)
	{
		// Only the author text changes; a file without "author=Motorbike" comes back as it was.
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Tracks", name + ".trk")).Replace("author=Motorbike", "author=" + author);
	}

	/// <summary>
	/// The menu's instance is needed for private fields, which are read by reflection.
	/// </summary>
	static GUISettingss Menu() { return GameObject.Find("Settings").GetComponent<GUISettingss>(); }

	[Fact]
	public void RiderBikeButtonsStepWrapAndRestyleThePreview()
	{
		StartAt("Settings", "frames 3", "click Rider", "click Rider", "click Rider", "click Outfit", "click Outfit", "click Outfit",
			"click Bike", "click Color", "click Color", "click Color", "click Color", "frames 2");
		// Three clicks move riderStyle to 3, one Bike click moves bike to 1 and four Color clicks
		// move bikeStyle to 4.
		Assert.Equal(new[] { 0, 3, 1, 4 }, new[] { GUISettingss.pilot, GUISettingss.riderStyle, GUISettingss.bike, GUISettingss.bikeStyle });
		RiderPreview preview = GameObject.Find("Preview").GetComponent<RiderPreview>();
		// The preview shows only the rider and bike objects at the chosen indexes.
		Assert.True(preview.riders[0].activeSelf && !preview.riders[1].activeSelf && preview.bikes[1].activeSelf && !preview.bikes[0].activeSelf);
		Material[] suit = preview.riders[0].transform.Find("Body").GetComponent<Renderer>().sharedMaterials;
		Assert.Equal("RiderSuit3 RiderHelmet3", suit[0].name + " " + suit[1].name);
		Assert.Equal("BikePaint4", preview.bikes[1].transform.Find("Chasis").GetComponent<Renderer>().sharedMaterial.name);
		// The glass keeps its own material while the chassis takes the chosen paint.
		Assert.Equal("Glass", preview.bikes[1].transform.Find("Glass").GetComponent<Renderer>().sharedMaterial.name);
		Run("click Outfit", "click Bike", "click Color", "frames 2");
		// One more click on each wraps riderStyle from 3, bike from 1 and bikeStyle from 4 back to
		// 0.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { GUISettingss.riderStyle, GUISettingss.bike, GUISettingss.bikeStyle });
		Assert.Equal("BikePaint0", preview.bikes[0].transform.Find("Chasis").GetComponent<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void ArrowsAndSliderMoveThroughTheTracksAndTheLabelsFollow()
	{
		StartAt("Settings", "frames 3", Right, "frames 2");
		Assert.Equal("02 - Desert Dunes", GUISettingss.trackName);
		Assert.NotNull(Control("02 - Desert Dunes"));
		Assert.NotNull(Control("by: Motorbike"));
		Assert.Equal(1, GUISettingss.selectedTerrain);
		Run(Left, Left, "drag 380 570 720 570", "frames 2"); // ← at the first track, then the slider to its end
		Assert.NotNull(Control("03 - Mill Path"));
		Run("press r", "frames 3"); // "r" re-downloads online tracks only
		Assert.Equal("03 - Mill Path", GUISettingss.trackName);
		Run(Right, "drag 719 570 380 570", "frames 2"); // → at the last track, then the slider back
		Assert.Equal("01 - Basics Bumps", GUISettingss.trackName);
		Assert.Equal(0, GUISettingss.listIndex);
	}

	[Fact]
	public void CompletedTracksGetTheTickAndTheCustomTabIsOffWithoutCustomTracks()
	{
		PlayerPrefs.SetString("TrackTimes", "03 - Mill Path|42");
		StartAt("Settings", "frames 3", Right, "frames 2");
		FieldInfo image = typeof(GUISettingss).GetField("trackImage", BindingFlags.NonPublic | BindingFlags.Instance);
		// The menu's thumbnail texture is a private field, read here by reflection. The pixel at
		// (180, 130) is fully transparent for the first track.
		Assert.Equal(new Color(0, 0, 0, 0), ((Texture2D)image.GetValue(Menu())).GetPixel(180, 130)); // blank thumbnail, no tick
		Run(Right, "frames 2");
		Texture2D thumbnail = (Texture2D)image.GetValue(Menu());
		// After one step right, the thumbnail is 200 by 150 and that pixel is green.
		Assert.Equal(new[] { 200, 150 }, new[] { thumbnail.width, thumbnail.height });
		Assert.Equal(Color.green, thumbnail.GetPixel(180, 130));
		// Without custom files the Custom tab is disabled, and clicking it leaves the track type
		// on originals.
		Assert.False(Control("Custom").Enabled);
		Run(CustomTab, "frames 2");
		Assert.Equal(Track.ORIGINAL_TYPE, GUISettingss.trackType);
	}

	[Fact]
	public void OnlineListComesFromTheServerElseFromTheSavedListElseStaysOff()
	{
		ServerDown();
		StartAt("Settings", "frames 3");
		// With no server and no saved list, the online list is empty and its tab is disabled.
		Assert.Empty(GUISettingss.onlineTrackList);
		Assert.False(Control("Online").Enabled);
		Restart();
		ServerUp();
		StartAt("Settings", "frames 3");
		// The list fetched from the server is saved unchanged in the Online folder, and the next
		// offline start reads it back.
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Tracks", "tracks.txt")), File.ReadAllText(Path.Combine(Folder("Online"), "tracks.txt")));
		Assert.Equal(new[] { "A - Wood Run", "B - Hill Climb" }, GUISettingss.onlineTrackList);
		Restart();
		ServerDown();
		StartAt("Settings", "frames 3");
		Assert.Equal(new[] { "A - Wood Run", "B - Hill Climb" }, GUISettingss.onlineTrackList);
		Assert.True(Control("Online").Enabled);
	}

	[Fact]
	public void OnlineTrackComesFromTheCacheWhenTheAuthorMatchesElseIsDownloadedAndRRefetchesIt()
	{
		string online = Folder("Online");
		// Both cached copies carry the dunes terrain. Only the first copy's author matches the
		// server's list, so only that copy is used as cached.
		File.WriteAllText(Path.Combine(online, "A_-_Wood_Run.trk"), Shipped("02_-_Desert_Dunes", "Ana"));
		File.WriteAllText(Path.Combine(online, "B_-_Hill_Climb.trk"), Shipped("02_-_Desert_Dunes", "Zed"));
		PlayerPrefs.SetString("TrackTimes", "B - Hill Climb|30");
		StartAt("Settings", "frames 3", OnlineTab, "frames 3");
		Assert.Equal("A - Wood Run", GUISettingss.trackName);
		Assert.NotNull(Control("by: Ana"));
		Assert.Equal(1, GUISettingss.selectedTerrain); // the cached copy's landscape, not the server's (3)
		Run(Right, "frames 10");
		Assert.Equal("B - Hill Climb", GUISettingss.trackName);
		// The mismatched copy has been replaced by the server's file, and its terrain is now 0.
		Assert.Contains("author=Beto", File.ReadAllText(Path.Combine(online, "B_-_Hill_Climb.trk")));
		Assert.Equal(0, GUISettingss.selectedTerrain);
		// Pressing r downloads the file again even though the author now matches. The saved time
		// for that track is dropped, leaving the list empty.
		File.WriteAllText(Path.Combine(online, "B_-_Hill_Climb.trk"), Shipped("02_-_Desert_Dunes", "Beto"));
		Run("press r", "frames 10");
		Assert.Contains("terrain=0", File.ReadAllText(Path.Combine(online, "B_-_Hill_Climb.trk")));
		Assert.Equal(0, GUISettingss.trackTimeList.length);
	}

	[Fact]
	public void OnlineTrackShowsItsRatingAsStars()
	{
		// A separate server keeps this rating out of the server the other tests share. Wait blocks
		// until the rating is stored.
		GameServer own = new GameServer(0);
		own.Start();
		try {
			Environment.SetEnvironmentVariable("MOTORBIKE_SERVER", own.Url);
			new HttpClient().GetStringAsync(own.Url + "/Motorbike/SetRating.php?Track=B_-_Hill_Climb&Rating=3.6").Wait();
			StartAt("Settings", "frames 3", OnlineTab, "wait 1.5");
			Assert.Null(Control("fullstar")); // A - Wood Run is not rated: no stars
			Run("drag 380 570 720 570", "wait 1.5");
			Assert.Equal("B - Hill Climb", GUISettingss.trackName);
			string stars = string.Join(" ", GUI.Controls.FindAll(c => c.Text.EndsWith("star")).ConvertAll(c => c.Text));
			// A mean of 3.6 shows as three full stars, one half and one empty.
			Assert.Equal("fullstar fullstar fullstar halfstar emptystar", stars);
		}
		finally { own.Stop(); }
	}

	[Fact]
	public void SeasonVolumesOptionsAndLanguageFlagsTakeTheChoice()
	{
		string spanish = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "Spanish.txt");
		// The language file is written into the build output and deleted in finally, so later
		// tests never see it.
		File.WriteAllText(spanish, "Options=Opciones\n");
		try {
			StartAt("Settings", "frames 3", "click Winter", "clickat 790 130", "wait 2", "clickat 591 300", "clickat 491 380",
				"click Show Controls", "click Faster Render", "click Accelerometer Rider Control", "frames 2");
			Assert.Equal(3, GUISettingss.selectedTerrain);
			// The FX volume is compared to two decimals, and the background volume must be exactly
			// zero.
			Assert.Equal(0.5f, GUISettingss.volumeFX, 2);
			Assert.Equal(0f, GUISettingss.volumeBG);
			Assert.True(GUISettingss.fastRender && !GUISettingss.showControls && GUISettingss.accelControl);
			// Choosing the accelerometer control disables the analog touch option.
			Assert.False(Control("Analog Touch Rider Control").Enabled);
			Run("clickat 970 690", "frames 2");
			Assert.Equal(11, GUISettingss.defaultLanguage);
			Assert.NotNull(Control("Opciones"));
		}
		finally { File.Delete(spanish); }
		Restart();
		Start("frames 120");
		GUISettingss.PS3 = true; // the gamepad layout: keys move the focus to the options, space toggles
		Application.LoadLevel("Settings");
		// Five right presses and one down move the focus, and space then turns on the classic
		// controller.
		Run("frames 3", "press right", "press right", "press right", "press right", "press right", "press down", "press space", "frames 2");
		Assert.True(GUISettingss.classicControl && Control("Classic Controller").Enabled);
	}

	[Fact]
	public void ThumbnailPlaysTheChoiceWhichIsSavedAndReadBackOnTheNextStart()
	{
		StartAt("Settings", "frames 3", "click Rider", "click Color", Right, "clickat 970 690", "frames 2", Thumbnail, "frames 10");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.NotNull(Control("02 - Desert Dunes"));
		Restart();
		Start("frames 120");
		// After Restart the rider, colour, language and track chosen before playing are read back
		// by a plain start.
		Assert.Equal(new[] { 2, 1, 11 }, new[] { GUISettingss.pilot, GUISettingss.bikeStyle, GUISettingss.defaultLanguage });
		Assert.Equal("02 - Desert Dunes", GUISettingss.trackName);
		Application.LoadLevel("Settings");
		Run("frames 3");
		Assert.NotNull(Control("02 - Desert Dunes"));
	}

	[Fact]
	public void CustomTrackFileIsListedAndPlays()
	{
		File.WriteAllText(Path.Combine(Folder("Custom"), "My_Dunes.trk"), Shipped("02_-_Desert_Dunes", "Me"));
		StartAt("Settings", "frames 3", CustomTab, "frames 2");
		Assert.NotNull(Control("My Dunes"));
		Assert.NotNull(Control("by: Me"));
		Run(Thumbnail, "frames 10");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.NotNull(Control("My Dunes"));
	}

	[Fact]
	public void TrackFileThatDoesNotParseIsNotPlayedAndABadCacheIsDownloadedAgain()
	{
		// A terrain value that is not a number keeps the game in Settings. The cache holding
		// garbage is downloaded again when the Online tab opens.
		File.WriteAllText(Path.Combine(Folder("Custom"), "Broken.trk"), "name=Broken\nterrain=x\n");
		File.WriteAllText(Path.Combine(Folder("Online"), "A_-_Wood_Run.trk"), "garbage");
		StartAt("Settings", "frames 3", CustomTab, "frames 2", Thumbnail, "frames 10");
		Assert.Equal("Settings", Application.loadedLevelName);
		Run(OnlineTab, "frames 10");
		Assert.NotNull(Control("by: Ana"));
		Assert.Contains("author=Ana", File.ReadAllText(Path.Combine(Folder("Online"), "A_-_Wood_Run.trk")));
	}

	[Fact]
	public void FailedDownloadFallsBackToTheFirstOriginalAtTheTopElseShowsNoImage()
	{
		// With only the saved list and no track files, the offline Online tab falls back to the
		// first original track.
		File.WriteAllText(Path.Combine(Folder("Online"), "tracks.txt"), "A - Wood Run|Ana\nB - Hill Climb|Beto\n");
		ServerDown();
		StartAt("Settings", "frames 3", OnlineTab, "frames 3");
		Assert.Equal(Track.ORIGINAL_TYPE, GUISettingss.trackType);
		Assert.Equal("01 - Basics Bumps", GUISettingss.trackName);
		// Once the first online track is cached, the tab stays online. Stepping to the second,
		// which cannot download, shows a "noImage" button.
		File.WriteAllText(Path.Combine(Folder("Online"), "A_-_Wood_Run.trk"), Shipped("01_-_Basics_Bumps", "Ana"));
		Run(OnlineTab, "frames 3", Right, "frames 3");
		Assert.Equal(Track.ONLINE_TYPE, GUISettingss.trackType);
		Assert.Equal("B - Hill Climb", GUISettingss.trackName);
		Assert.NotNull(GUI.Controls.Find(c => c.Kind == "Button" && c.Text.StartsWith("noImage")));
	}
}
