// The Game scene as a player meets it: the chosen track built, the terrain, the camera's intro, riding, crash and
// restart, the finish and the best times. The licence stays locked, so each test loads "Game" behind the intro.
// The physics stand-in has no gravity and no ground contact, so the bike cannot ride over the terrain: a test
// places it past End2 (as the ground would carry it) or delivers the contacts the ground would make.
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test first runs the intro for 120 frames and then loads a scene itself. The test and the
/// game share their state through the static fields of GUISettingss, which the base class sets back
/// for every test. Changing one of those fields before a load therefore acts as the player's
/// earlier choice.
/// </summary>
public class GameTests : GameTest
{
	// the track choice set as Settings leaves it, then "Game" loaded and run until the camera's intro has ended
	static void Play(int type, string name)
	{
		// These fields are set before LoadLevel because the asserts below expect the built track
		// to follow the choice in force when "Game" loads.
		GUISettingss.trackType = type;
		GUISettingss.trackName = name;
		GUISettingss.firstTime = false;
		Application.LoadLevel("Game");
		// Two frames let the loaded scene start up before the wait for the camera begins.
		Run("frames 2");
		WaitForCamera();
	}

	static void WaitForCamera()
	{
		// The loop checks the flag between batches and stops at most 60 batches of 10 frames (600
		// frames) after it starts; if the intro has still not ended, the assert fails the test
		// rather than hanging.
		for (int i = 0; i < 60 && !GUISettingss.isCameraReady; i++) Run("frames 10");
		Assert.True(GUISettingss.isCameraReady);
	}

	/// <summary>
	/// First throws if no control starts with "Time:"; callers cut the six characters of "Time: "
	/// with Substring(6) to get the bare time.
	/// </summary>
	static string TimeShown() { return GUI.Controls.First(c => c.Text.StartsWith("Time:")).Text; }

	/// <summary>
	/// The bike is looked up by its clone name on every read, so after a restart this gives the new
	/// bike, or null when none exists.
	/// </summary>
	static GameObject Bike { get { return GameObject.Find("Moto(Clone)"); } }

	// the bike carried past End2, the frames after that
	static string Finish(string wait)
	{
		Vector3 p = Bike.transform.position;
		// Only x moves, to End2's x plus 1, so the bike is one unit past the goal at the same
		// height and depth.
		Bike.transform.position = new Vector3(GameObject.Find("EndGoal/End2").transform.position.x + 1, p.y, p.z);
		// The output of "show" is returned so callers can search the listed controls for the end
		// panel's labels.
		return Run("wait " + wait, "show");
	}

	static void WriteCustom(string name, string obstacle)
	{
		// The shipped bumps track is copied with one obstacle name swapped; if the text lacks
		// "obstacle=Tire-2", Replace leaves it unchanged.
		string text = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Tracks/01_-_Basics_Bumps.trk"));
		text = text.Replace("obstacle=Tire-2", "obstacle=" + obstacle);
		// The file name uses underscores, and Play later asks for "My Track" with spaces, the same
		// pairing as "B - Hill Climb" and its file B_-_Hill_Climb.trk.
		File.WriteAllText(Path.Combine(Track.GetDirectoryPath(Track.CUSTOM_TYPE), name + ".trk"), text);
	}

	[Fact]
	public void TheChosenTrackIsBuiltWithItsObstaclesAndTheChosenBikeAtTheStart()
	{
		Start("frames 120");
		GUISettingss.pilot = 2;
		GUISettingss.bike = 1;
		Play(Track.ORIGINAL_TYPE, "02 - Desert Dunes");
		Assert.Equal(28, GUISettingss.currentTrackPoints.Length);
		Vector3 first = GUISettingss.currentTrackPoints[0];
		// The bike is expected 100 units before the first track point in x and 2 above it in y, at
		// z 0.
		Assert.Equal(new Vector3(first.x - 100, first.y + 2, 0), Bike.transform.position);
		Assert.Equal("EnduroPaint0", Bike.transform.Find("TRIAL").GetComponent<StyleControl>().styles[0].name);
		Assert.Equal("RiderSuit2-0", Bike.transform.Find("Rider").GetComponent<StyleControlPilot>().styles1[0].name);
		GameObject barrel = GameObject.Find("DynamicObjects/Barrel-1");
		// The third argument sets the decimal places compared, so positions and scales are checked
		// to one decimal.
		Assert.Equal(-290, barrel.transform.position.x, 1);
		Assert.Equal(50, barrel.transform.localScale.x, 1);
		Assert.NotNull(GameObject.Find("StaticObjects/Container-4"));
		Assert.NotNull(GameObject.Find("StaticObjects/Checkpoint-9"));

		// online: from the server the first time (then kept), from the kept copy when the server is away
		Play(Track.ONLINE_TYPE, "B - Hill Climb");
		Assert.Equal(30, GUISettingss.currentTrackPoints.Length);
		Assert.True(File.Exists(Path.Combine(Track.GetDirectoryPath(Track.ONLINE_TYPE), "B_-_Hill_Climb.trk")));
		// With the server address moved to a closed port, the second Play can only build the track
		// from the file kept by the first.
		ServerDown();
		Play(Track.ONLINE_TYPE, "B - Hill Climb");
		Assert.NotNull(GameObject.Find("DynamicObjects/Explosive-11"));

		// custom: from Tracks/Custom
		WriteCustom("My_Track", "Barrel-1");
		Play(Track.CUSTOM_TYPE, "My Track");
		Assert.NotNull(GameObject.Find("DynamicObjects/Barrel-1"));
	}

	[Fact]
	public void AnObstacleTheSceneLacksAsksForANewVersionAndATrackThatCannotLoadGoesToSettings()
	{
		Start("frames 120");
		WriteCustom("Future", "Rocket-12");
		GUISettingss.trackType = Track.CUSTOM_TYPE;
		GUISettingss.trackName = "Future";
		Application.LoadLevel("Game");
		// The window is listed after three frames, before any bike has been spawned.
		string shown = Run("frames 3", "show");
		Assert.Contains("Window \"New Version Required\"", shown);
		Assert.Null(GameObject.Find("Moto(Clone)"));
		// Confirming the window leads back to the Settings scene within two frames.
		Run("click Ok", "frames 2");
		Assert.Equal("Settings", Application.loadedLevelName);

		// This name has no file at all, and the scene still ends in Settings without the window
		// being clicked.
		GUISettingss.trackName = "Nowhere";
		Application.LoadLevel("Game");
		Run("frames 3");
		Assert.Equal("Settings", Application.loadedLevelName);
	}

	[Fact]
	public void EachTerrainBuildsItsMeshAndItsGroundAlongTheTrackLine()
	{
		Start("frames 120");
		// The two arrays are read in pairs by index: the first three tracks are originals and the
		// fourth is online.
		string[] names = { "MountainChain", "DesertDunes", "MountainPath", "WoodTrack" };
		string[] tracks = { "01 - Basics Bumps", "02 - Desert Dunes", "03 - Mill Path", "A - Wood Run" };
		for (int t = 0; t < 4; t++)
		{
			Play(t < 3 ? Track.ORIGINAL_TYPE : Track.ONLINE_TYPE, tracks[t]);
			Mesh mesh = GameObject.Find("Terrains/" + names[t]).GetComponent<MeshFilter>().sharedMesh;
			Assert.True(mesh.vertices.Length > 300, names[t]);
			Vector3[] line = GUISettingss.currentTrackPoints;
			// The ground boxes are collected once per track and each segment's midpoint is then
			// matched against them.
			GameObject[] ground = Engine.AllObjects.Where(o => o.name == "TrackCollider(Clone)").ToArray();
			// every segment of the line lies on the top face of a ground box (MountainPath's path wanders in z)
			for (int i = 0; i + 1 < line.Length; i++)
			{
				Vector3 mid = (line[i] + line[i + 1]) * 0.5f;
				Assert.Contains(ground, g =>
				{
					// The point 12.5 units along a box's own up axis from its centre is taken as
					// its top face. Only x and y are compared, within 0.1.
					Vector3 top = g.transform.position + g.transform.up * 12.5f;
					return Mathf.Abs(top.x - mid.x) < 0.1f && Mathf.Abs(top.y - mid.y) < 0.1f;
				});
			}
			if (t == 2)  // the path's texture spans its three columns
				Assert.Equal(1f, GameObject.Find("Terrains/MountainPath/Collider").GetComponent<MeshFilter>().sharedMesh.uv.Max(u => u.y));
			if (t < 3)   // the noise raises uneven hills beside the track: the highest row differs along x
				Assert.True(mesh.vertices.Where(v => v.y > 400).Select(v => Mathf.Round(v.y)).Distinct().Count() > 20, names[t]);
		}
	}

	[Fact]
	public void TheCameraFliesInThenReadyGoAndTheTimerRunsAndTheCameraFollowsTheBike()
	{
		Start("frames 120");
		GUISettingss.trackType = Track.ORIGINAL_TYPE;
		GUISettingss.trackName = "01 - Basics Bumps";
		Application.LoadLevel("Game");
		Run("frames 2");
		Assert.NotNull(Control("01 - Basics Bumps"));
		Transform camera = Camera.main.transform;
		// Before the intro the camera is far back, below z -2000. After 12.5 seconds it is still
		// not ready, and the "Ready" label and a zero timer are already shown.
		Assert.True(camera.position.z < -2000);
		Run("wait 12.5");
		Assert.False(GUISettingss.isCameraReady);
		Assert.NotNull(Control("Ready"));
		Assert.NotNull(Control("Time: 00:00:00"));
		WaitForCamera();
		// Once the camera is ready it is within 50 units of the bike in x and has come in past z
		// -1000.
		Assert.True(Mathf.Abs(camera.position.x - Bike.transform.position.x) <= 50);
		Assert.True(camera.position.z > -1000);
		Run("frames 1");
		Assert.NotNull(Control("GO"));
		Run("wait 6");
		// Six seconds after GO, the shown time no longer starts at 00:00.
		Assert.StartsWith("Time: 00:01", TimeShown());

		float x = camera.position.x;
		// After the bike jumps 400 units ahead, 20 seconds are enough for the camera to close at
		// least 200 of them.
		Bike.transform.position += new Vector3(400, 0, 0);
		Run("wait 20");
		Assert.True(camera.position.x > x + 200);
	}

	[Fact]
	public void KeysAndPadDriveTheBikeLeanTheRiderAndAFullTurnInTheAirSendsFireworks()
	{
		Start("frames 120");
		Play(Track.ORIGINAL_TYPE, "01 - Basics Bumps");
		Rigidbody rear = GameObject.Find("Moto(Clone)/TRIAL/RearWheel").rigidbody;
		Rigidbody front = GameObject.Find("Moto(Clone)/TRIAL/Manubrio/FrontWheel").rigidbody;
		AudioSource engine = Bike.GetComponent<AudioSource>();
		// Holding up spins the rear wheel past -5 about z and switches the engine clip. Releasing
		// it switches the clip again.
		Run("hold up", "frames 3");
		Assert.True(rear.angularVelocity.z < -5);
		Assert.Equal("RunningBike", engine.clip.name);
		Run("release up", "frames 2");
		Assert.Equal("FadeBike", engine.clip.name);
		// The front wheel is given its own spin so the brake can be seen stopping both wheels.
		front.angularVelocity = new Vector3(0, 0, -3);
		Run("hold space", "frames 2");
		Assert.Equal(Vector3.zero, rear.angularVelocity);
		Assert.Equal(Vector3.zero, front.angularVelocity);
		// The pad's B button drives the rear wheel as the up key does.
		Run("release space", "pad B");
		Assert.True(rear.angularVelocity.z < -5);

		Run("hold right", "frames 3", "release right");
		foreach (string limb in new string[] { "MUSLO DER", "PIERNA DER", "BRAZO DER", "ANTEBRAZO DER" })
			Assert.True(GameObject.Find(limb).rigidbody.angularVelocity.z < -1, limb);

		// both wheels leave the ground, the bike turns over once
		GameObject ground = GameObject.Find("TrackCollider(Clone)");
		// Contacts are delivered for one frame and then ended, so both wheels have touched the
		// ground and left it, and the bike counts as airborne.
		foreach (Rigidbody wheel in new Rigidbody[] { rear, front }) Physics.DeliverContact(wheel.gameObject, ground);
		Run("frames 1");
		foreach (Rigidbody wheel in new Rigidbody[] { rear, front }) Physics.EndContact(wheel.gameObject, ground);
		Bike.rigidbody.angularVelocity = new Vector3(0, 0, 0.8f);
		Moto2 bike = Bike.GetComponent<Moto2>();
		// With a spin of 0.8 about z, at most 100 frames are run until the first flip is counted.
		for (int i = 0; i < 100 && bike.flipCounter == 0; i++) Run("frames 1");
		Assert.True(Bike.transform.eulerAngles.z > 260);
		Assert.Equal(1, bike.flipCounter);
		// One full turn gives exactly one flip and 10 firework clones.
		Assert.Equal(10, Engine.AllObjects.Count(o => o.GetComponent<FireworkControl>() != null && o.name.EndsWith("(Clone)")));
	}

	[Fact]
	public void TheHeadOnTheGroundOrABrokenBondCrashesTheRiderAndTheLevelRestartsOnceOrOnR()
	{
		Start("frames 120");
		Play(Track.ORIGINAL_TYPE, "01 - Basics Bumps");
		Vector3 checkpoint = Bike.transform.position;
		GameObject crashed = Bike;
		// Touching the ground with the head detaches the rider from the bike and spawns the static
		// bike.
		Run("contact CABEZA TrackCollider(Clone)", "frames 2");
		Assert.True(GUISettingss.isPilotCrashed);
		Assert.Null(GameObject.Find("Rider").transform.parent);
		Assert.NotNull(GameObject.Find("Moto_Static(Clone)"));
		// Three times 6 is 18 seconds, so the rider is still down at 17 and the level has
		// restarted by 19.
		Run("wait 17");
		Assert.True(GUISettingss.isPilotCrashed);
		Run("wait 2");   // timeBeforeRestart (3, times 6 as LevelControl counts it)
		Assert.False(GUISettingss.isPilotCrashed);
		// The crashed bike has been destroyed and compares equal to null, and the new bike stands
		// at the checkpoint.
		Assert.True(crashed == null);
		GameObject restarted = Bike;
		Assert.Equal(checkpoint, restarted.transform.position);
		Assert.Null(GameObject.Find("Moto_Static(Clone)"));
		// Twenty more seconds pass with the same bike object, so the crash restarts the level only
		// once.
		Run("wait 20");
		Assert.False(GUISettingss.isPilotCrashed);
		Assert.Same(restarted, Bike);

		Run("breakjoint Moto(Clone)", "frames 2");
		Assert.True(GUISettingss.isPilotCrashed);

		// Pressing r restarts at once with a new bike, without the crash delay.
		Run("press r", "frames 2");
		Assert.False(GUISettingss.isPilotCrashed);
		Assert.NotSame(restarted, Bike);
		// Even after the bike has moved 300 units ahead, r puts it back at the checkpoint and
		// resets the timer to zero.
		Bike.transform.position += new Vector3(300, 0, 0);
		Run("wait 3", "press r", "frames 2");
		Assert.Equal(checkpoint, Bike.transform.position);
		Assert.Equal("Time: 00:00:00", TimeShown());
	}

	[Fact]
	public void PassingEndTwoStopsTheTimerKeepsTheBestTimeAndTheEndPanelRestartsOrGoesOn()
	{
		Start("frames 120");
		Play(Track.ORIGINAL_TYPE, "01 - Basics Bumps");
		Run("wait 12");
		string shown = Finish("1");
		string best = TimeShown().Substring(6);
		Assert.Contains("Label \"Best Time " + best + "\"", shown);
		Run("wait 6");
		Assert.Equal("Time: " + best, TimeShown());
		// The saved best is the list entry beginning with the track name and "|". The same entry
		// appears in PlayerPrefs "TrackTimes", whose entries are split on U+3000.
		string entry = GUISettingss.trackTimeList.ToBuiltin(typeof(string)).Cast<string>().Single(e => e.StartsWith("01 - Basics Bumps|"));
		Assert.Contains(entry, PlayerPrefs.GetString("TrackTimes").Split('\u3000'));

		// a slower run keeps the best; the server's best of all players is shown
		Run("click Restart", "frames 2");
		Assert.False(GUISettingss.isEndReached);
		WaitForCamera();
		// Waiting 18 seconds instead of 12 makes this run slower, so the first time stays the best
		// both locally and on the server.
		Run("wait 18");
		shown = Finish("1");
		Assert.Contains("Track Completed!\n\nAll Players Best: " + best, shown);
		Assert.Contains("Label \"Best: " + best + "\"", shown);
		Assert.Contains(entry, PlayerPrefs.GetString("TrackTimes").Split('\u3000'));

		// "Next Track" loads the next original track, whose line has 28 points.
		Run("click Next Track", "frames 3");
		Assert.Equal("02 - Desert Dunes", GUISettingss.trackName);
		Assert.Equal(28, GUISettingss.currentTrackPoints.Length);
	}

	[Fact]
	public void TheBestTimeIsReadBackWhenTheGameStartsAgain()
	{
		Start("frames 120");
		Play(Track.ORIGINAL_TYPE, "03 - Mill Path");
		Run("wait 12");
		Finish("1");
		string best = TimeShown().Substring(6);
		// Quitting and then Restart keeps the saved data, and starting again rebuilds the time
		// list from it.
		Run("quit");

		Restart();
		Start("frames 120");
		Assert.Contains(GUISettingss.trackTimeList.ToBuiltin(typeof(string)).Cast<string>(), e => e.StartsWith("03 - Mill Path|"));
		GUISettingss.trackName = "03 - Mill Path";
		Application.LoadLevel("Game");
		Run("frames 2");
		Assert.NotNull(Control("Best: " + best));
	}

	[Fact]
	public void AnOnlineTrackIsRatedOnceWithTheStarsAndShowsTheNewMean()
	{
		Start("frames 120");
		Play(Track.ONLINE_TYPE, "A - Wood Run");
		Run("wait 6");
		Finish("1");
		Assert.NotNull(Control("Rate this Track"));
		// The star buttons are the only buttons with empty text. Clicking 5 pixels inside the
		// fourth one rates the track, and the stars then disappear.
		GUIControl[] stars = GUI.Controls.Where(c => c.Kind == "Button" && c.Text == "").ToArray();
		Assert.Equal(5, stars.Length);
		Run("clickat " + (stars[3].Rect.x + 5) + " " + (stars[3].Rect.y + 5), "frames 2");
		Assert.NotNull(Control("Track Rating"));
		Assert.DoesNotContain(GUI.Controls, c => c.Kind == "Button" && c.Text == "");
		Assert.Contains("A - Wood Run", GUISettingss.ratedTracks.ToBuiltin(typeof(string)).Cast<string>());
		string[] shown = GUI.Controls.Where(c => c.Kind == "Box" && c.Text.EndsWith("star")).Select(c => c.Text).ToArray();
		// The shown boxes must match the server's mean for the track, mapped by Stars.
		Assert.Equal(Stars(float.Parse(Server("GetRating.php?Track=A_-_Wood_Run"))), shown);
	}

	[Fact]
	public void WithTheServerAwayTimesStayLocalAndNoStarsAreOffered()
	{
		Start("frames 120");
		// This first Play, with the server up, keeps the track file so the offline Play can build
		// it.
		Play(Track.ONLINE_TYPE, "B - Hill Climb");   // kept for later
		ServerDown();
		Play(Track.ONLINE_TYPE, "B - Hill Climb");
		Run("wait 6");
		string shown = Finish("1");
		Assert.Contains("Label \"Best Time ", shown);
		Assert.DoesNotContain("Rate this Track", shown);
		Assert.Contains(PlayerPrefs.GetString("TrackTimes").Split('\u3000'), e => e.StartsWith("B - Hill Climb|"));
		Run("click Restart", "frames 2");
		WaitForCamera();
		Run("wait 12");
		shown = Finish("1");
		// A second offline finish shows only the completion label.
		Assert.Contains("Label \"Track Completed!\"", shown);
	}

	/// <summary>
	/// The URL is read from the environment on every call, so it follows ServerUp and ServerDown.
	/// .Result blocks until the reply arrives.
	/// </summary>
	static string Server(string query)
	{
		using (HttpClient client = new HttpClient())
			return client.GetStringAsync(System.Environment.GetEnvironmentVariable("MOTORBIKE_SERVER") + "/Motorbike/" + query).Result;
	}

	static string[] Stars(float mean)
	{
		// Star i is full above i-0.25 and half above i-0.75. For example, 3.6 gives full, full,
		// full, half (3.6 > 3.25) and empty.
		return Enumerable.Range(1, 5).Select(i => mean > i - 0.25f ? "fullstar" : mean > i - 0.75f ? "halfstar" : "emptystar").ToArray();
	}
}
