// Start-up, the licence check, the About screen and the tab bar, driven from the start as a player does.
// The 3DM build stays locked throughout: no test stores or computes a matching key.
using UnityEngine;
using Xunit;

public class AboutTests : GameTest
{
	/// <summary>
	/// About's answer when the server does not accept the number as a purchase. Both Validate tests
	/// expect it, whether or not a number was typed.
	/// </summary>
	const string NotRegistered = "Esta licencia no esta registrada como una compra previa.";

	// About's message: the first label it draws.
	static string Message() { return GUI.Controls.Find(c => c.Kind == "Label").Text; }

	/// <summary>
	/// Clicks 10 pixels inside the first TextField's top-left corner to focus it, then types. This
	/// needs About to be drawing a TextField; with none, field is null and the Rect read throws.
	/// </summary>
	static string TypeNumber(string number)
	{
		GUIControl field = GUI.Controls.Find(c => c.Kind == "TextField");
		return Run("clickat " + (field.Rect.x + 10) + " " + (field.Rect.y + 10), "type " + number);
	}

	[Fact]
	public void StartUpReadsTheSettingsCountsRunsAndShowsAboutOnceTheIntroSoundEnds()
	{
		// Stored and saved before the first Start, so that Intro reads them as data left by an
		// earlier run.
		PlayerPrefs.SetFloat("VolumeFX", 0.25f);
		PlayerPrefs.SetString("Track", "02 - Desert_Dunes");
		PlayerPrefs.SetInt("Rider", 3);
		PlayerPrefs.SetInt("ShowInstructions", 0);
		PlayerPrefs.SetInt("Language", 11);
		PlayerPrefs.Save();

		// After 40 frames the game is still in Intro; after another 40 it has reached About.
		string output = Start("frames 40", "show", "frames 40", "show");
		Assert.StartsWith("scene: Intro", output);
		Assert.Contains("scene: About", output);
		Assert.Equal(0.25f, GUISettingss.volumeFX);
		Assert.Equal("02 - Desert_Dunes", GUISettingss.trackName);
		Assert.Equal(3, GUISettingss.pilot);
		Assert.False(GUISettingss.showInstructions);
		Assert.Equal(11, GUISettingss.defaultLanguage);
		// A fresh data folder, so this start is counted as the first run.
		Assert.Equal(1, Analytiks.runs);
		Assert.False(GUIAbout.unlocked);

		// a second start with the same data folder, as a new process would begin: runs counted on, default language
		Restart();
		// With no stored language, the second start falls back to the system language.
		PlayerPrefs.DeleteKey("Language");
		Start("frames 90");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.Equal(2, Analytiks.runs);
		Assert.Equal(2, PlayerPrefs.GetInt("Runs"));
		Assert.Equal(2, GUISettingss.defaultLanguage); // the system language, English
	}

	[Fact]
	public void AStoredEmailAndKeyCodeThatDontMatchKeepTheGameLockedAndAboutShowsWhy()
	{
		PlayerPrefs.SetString("Email", "player@example.com");
		// Any key that does not match the email keeps the build locked.
		PlayerPrefs.SetString("KeyCode", "0123456789abcdef0123456789abcdef");
		PlayerPrefs.Save();
		// While locked, clicking Game leaves the player on About.
		Start("frames 90", "click Game", "frames 2");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.False(GUIAbout.unlocked);
		string reason = LanguageManager.GetText("IntroEmailKeyCode");
		Assert.Equal(reason, Message());

		// About's own message takes the place of the intro's reason, which comes back once it is cleared
		Run("click Validate", "frames 10");
		Assert.Equal(NotRegistered, Message());
		Run("click OK", "frames 1");
		Assert.Equal(reason, Message());
	}

	[Fact]
	public void AboutValidatesANumberWithTheServerSubscribeAsksFirstAndCmdLResetsTheUnlock()
	{
		Start("frames 90", "click Validate", "frames 10");
		Assert.Equal(NotRegistered, Message());
		// While a message is up, About does not draw Validate.
		Assert.Null(Control("Validate"));
		Run("click OK", "frames 1");
		TypeNumber("987654321");
		Run("click Validate", "frames 10");
		Assert.Equal("987654321", GUIAbout3DM.myNumber);
		Assert.Equal(NotRegistered, Message());
		Assert.False(GUIAbout.unlocked);
		// A refused number stores no KeyCode.
		Assert.Empty(PlayerPrefs.GetString("KeyCode"));
		Run("click OK", "frames 1");

		// Subscribe asks first: Cancel goes back, Accept sends the number to the carrier, which refuses
		Run("click Subscribe", "frames 1");
		Assert.StartsWith("Estas a punto", Message());
		Assert.Null(Control("Validate"));
		Run("click Cancel", "frames 2");
		// Cancel closes the question and leaves About with no message.
		Assert.Equal(string.Empty, Message());
		Assert.NotNull(Control("Validate"));
		Run("click Subscribe", "frames 1");
		// Subscribe starts from the number already typed.
		Assert.Equal("987654321", GUI.Controls.Find(c => c.Kind == "TextField").Value);
		Run("click Accept", "frames 20");
		Assert.StartsWith("Hubo un problema en el proceso de suscripci", Message());
		Run("click OK", "frames 1");

		// Cmd+L: "l" alone does nothing, with the Command key held it takes the coins and the unlock away
		GUIAbout.koins = 3;
		Run("press l");
		Assert.Equal(3, GUIAbout.koins);
		// The Command key stays held across the frame of the l press, so both are down together.
		Run("hold left cmd", "press l", "release left cmd");
		Assert.Equal(0, GUIAbout.koins);
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void WithTheServerDownValidateAndSubscribeAskThePlayerToConnect()
	{
		Start("frames 90");
		ServerDown();
		TypeNumber("987654321");
		Run("click Validate", "frames 10");
		// Validate and Subscribe word the connect message differently, accents included, so each
		// is checked on its own.
		Assert.Equal("Por favor conectate a internet e intenta nuevamente.", Message());
		Run("click OK", "frames 1", "click Subscribe", "frames 1", "click Accept", "frames 10");
		Assert.StartsWith("Por favor con\u00e9ctate a Internet", Message());
		Assert.NotNull(Control("OK"));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void TheTabBarIsOnEveryScreenAndWhileLockedOnlyAboutCanBeReached()
	{
		// The clicks on the disabled tabs change nothing.
		Start("frames 90", "click Game", "click Settings", "click Editor", "frames 2");
		Assert.Equal("About", Application.loadedLevelName);
		foreach (string scene in new string[] { "Settings", "Game", "Editor" })
		{
			// LoadLevel reaches each screen past the lock, so the tab bar can be checked there.
			Application.LoadLevel(scene);
			Run("frames 2", "click Game", "click Settings", "click Editor", "frames 2");
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.False(Control("Game").Enabled);
			Assert.False(Control("Settings").Enabled);
			Assert.False(Control("Editor").Enabled);
			Run("click About", "frames 2");
			Assert.Equal("About", Application.loadedLevelName);
			Assert.NotNull(Control("Validate"));
		}
	}
}
