//// FOR CHECKING SUSCRIPTIONS VERSION
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// Runs the intro scene: it plays the intro audio, loads saved settings into GUISettingss, checks
/// the stored email and code against up to three code kinds, and loads the next level once every
/// gate in Update is met or a timeout passes.
/// </summary>
[Serializable]
public class PlayIntroSound : MonoBehaviour
{
	/// <summary>
	/// Shown centred by OnGUI; each failed or rejected check in InitializeGame overwrites it, so
	/// the last one set wins.
	/// </summary>
	public static string messageString = string.Empty;

	/// <summary>
	/// Set true only as the last step of InitializeGame; Update will not leave the scene on the
	/// normal path until then.
	/// </summary>
	[NonSerialized]
	public static bool allchecks = false;

	public GUISkin skinrest;

	public AppStore appStore;

	/// <summary>
	/// Loaded from PlayerPrefs in InitializeGame and read again by the timeout path in Update.
	/// </summary>
	[NonSerialized]
	public static string theemail = string.Empty;

	[NonSerialized]
	public static string thecode = string.Empty;

	[NonSerialized]
	public static string gameversion = "7.5.0.0";

	[NonSerialized]
	public static string gameNameKEY = "Motorbike";

	[NonSerialized]
	public static string gameNameURL = "Motorbike";

	[NonSerialized]
	public static string gameNameZIP = "Motorbike";

	/// <summary>
	/// Holds the server reply; after parsing it holds the device identifier the server returned,
	/// which is compared to this machine.
	/// </summary>
	private string theresult;

	/// <summary>
	/// Starts as a copy of gameversion; only Steam builds overwrite it with text fetched from the
	/// server.
	/// </summary>
	[NonSerialized]
	public static string publishedversion;

	[NonSerialized]
	public static string mayorversion;

	[NonSerialized]
	public static string publmayorversion;

	/// <summary>
	/// Only ever set true, on Android or iPhone; it then replaces the MAC list with a single null
	/// entry, so only SystemInfo.deviceUniqueIdentifier can match.
	/// </summary>
	[NonSerialized]
	public static bool mobile;

	public bool PadControl;

	public virtual void Awake()
	{
		// Awake runs before Start, so GUIAbout sees the store and its unibill flag before
		// InitializeGame reads them; only the values 1 to 5 set unibill.
		if (appStore > 0 && appStore < (AppStore)6) GUIAbout.unibill = true; else GUIAbout.unibill = false;
		GUIAbout.appStore = appStore;
	}

	public virtual void Start()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) mobile = true;
		gameversion = "7.5.0.0";
		mayorversion = "40";
		allchecks = false;
		GUISettingss.gamePad = InputManager.SetPad();
		// StartCoroutine runs InitializeGame at once up to its first yield, so settings are
		// already loaded when PS3 is assigned below.
		StartCoroutine(InitializeGame());
		GUISettingss.PS3 = PadControl;
	}

	public virtual IEnumerator InitializeGame()
	{
		// Update treats the end of this sound as one of the conditions for leaving the scene.
		if (!GetComponent<AudioSource>().isPlaying) GetComponent<AudioSource>().Play();
		publishedversion = gameversion;
		publmayorversion = mayorversion;
		GUIAbout.coincharged = false;
		theemail = string.Empty;
		thecode = string.Empty;
		GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
		GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
		GUISettingss.trackName = PlayerPrefs.GetString("Track", "01 - Basics_Bumps");
		GUISettingss.trackType = PlayerPrefs.GetInt("TrackType", 0);
		GUISettingss.selectedTerrain = PlayerPrefs.GetInt("Terrain", 0);
		GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
		GUISettingss.showControls = PlayerPrefs.GetInt("ShowControls", 1) == 1;
		GUISettingss.invertControls = PlayerPrefs.GetInt("InvertControls", 0) == 1;
		GUISettingss.horizControls = PlayerPrefs.GetInt("HorizontalControls", 1) == 1;
		GUISettingss.accelControl = PlayerPrefs.GetInt("AccelerometerControl", 0) == 1;
		GUISettingss.fastRender = PlayerPrefs.GetInt("FastRender", 0) == 1;
		GUISettingss.pilot = PlayerPrefs.GetInt("Rider", 1);
		GUISettingss.bike = PlayerPrefs.GetInt("Bike", 0);
		GUISettingss.riderStyle = PlayerPrefs.GetInt("RiderStyle", 0);
		GUISettingss.bikeStyle = PlayerPrefs.GetInt("BikeStyle", 0);
		// Track times are kept as one string split on the single character taken from the
		// separator literal.
		GUISettingss.trackTimeList = new UnityScript.Lang.Array((IEnumerable)PlayerPrefs.GetString("TrackTimes").Split("　"[0]));
		// With no saved value the split yields one empty entry, not an empty array.
		GUISettingss.ratedTracks = PlayerPrefs.GetString("RatedTracks", string.Empty).Split("\n"[0]);
		GUISettingss.analogControl = PlayerPrefs.GetInt("AnalogControl", 0) == 1;
		GUISettingss.fasterRender = PlayerPrefs.GetInt("FasterRender", 0) == 1;
		// Launch counter: read, incremented and saved on every run, so the first launch stores 1.
		Analytiks.runs = PlayerPrefs.GetInt("Runs", 0);
		Analytiks.runs++;
		PlayerPrefs.SetInt("Runs", Analytiks.runs);
		Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", 0);
		// The language default is 0, or 5 for TresDm, and is replaced by the index of any of the
		// first 12 langNames equal to the system language; the loop does not stop, so the last
		// match wins, and a saved "Language" value overrides all of this.
		int defaultLanguage = 0;
		if (appStore == AppStore.TresDm) defaultLanguage = 5;
		string systemLanguage = Application.systemLanguage.ToString();
		for (int i = 0; i < 12; i++)
			if (LanguageManager.langNames[i] == systemLanguage)
				defaultLanguage = i;
		GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", defaultLanguage);
		string value = "Arabic,1\nChinese,1\nEnglish,1\nFrench,1\nGerman,1\nHindi,1\nItalian,1\nJapanese,1\nKorean,1\nPortuguese,1\nRussian,1\nSpanish,1";
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", value);
		// Any saved language list shorter than 50 characters is replaced by the full default list.
		if (GUISettingss.langsVersions.Length < 50) GUISettingss.langsVersions = value;
		if (GUISettingss.langsVersions == null) GUISettingss.langsVersions = value; //  I don't think this is neccesary but provides a backup in case the default setting above fails.
		// Stores above value 6 are unlocked with no code check at all.
		if (appStore > (AppStore)6)
		{
			GUIAbout.unlocked = true;
		}
		else
		{
			theemail = PlayerPrefs.GetString("Email", string.Empty);
			thecode = PlayerPrefs.GetString("KeyCode", string.Empty);

			// The wait is multiplied by Time.timeScale before any network call.
			yield return new WaitForSeconds(1 * Time.timeScale);

			// An email of 6 characters or fewer skips all checks and leaves the game locked.
			if (theemail.get_length() > 6)
			{
				// Each code kind is matched by regenerating it from the email and a label, in this
				// order: Subscription, then PayPerPlay, then gameNameKEY; the first match decides
				// which server is asked.
				string thkey = GUIAbout.generatePassword(theemail, "Subscription");
				WWW form = null;
				string[] theresult2 = null;
				string fin = null;
				string kk = null;
				string[] theMacList = null;
				if (mobile) theMacList = new string[1]; else theMacList = MacFinder.GetMacAddress();
				if (thkey == thecode)
				{
					WWWForm post = new WWWForm();
					post.AddField("id", "null");
					post.AddField("Key", thecode);
					form = new WWW(GUIAbout.thesaddress, post);
					yield return form;
					if (!string.IsNullOrEmpty(form.error)) theresult = "Error";
					else
					{
						theresult = form.text;
						if (theresult != null && theresult != string.Empty)
						{
							// The reply has "<br" removed and is split on '>'; for
							// "A<br>B<br>C<br>D" that gives [A,B,C,D], so theresult=B (device id),
							// fin=C (expiration) and kk=D (status); piece 0 is ignored and fewer
							// than four pieces throws.
							theresult = theresult.Replace("<br", string.Empty);
							theresult2 = theresult.Split('>');
							theresult = theresult2[1];
							fin = theresult2[2];
							kk = theresult2[3];
						}
					}
					// A second request is made only if no result was set; it is started, then two
					// scaled seconds pass before waiting on it.
					if (theresult == null)
					{
						form = new WWW(GUIAbout.thesaddress, post);
						yield return new WaitForSeconds(2 * Time.timeScale);
						yield return form;
						if (!string.IsNullOrEmpty(form.error)) theresult = "Error";
						else
						{
							theresult = form.text;
							if (theresult != null && theresult != string.Empty)
							{
								theresult = theresult.Replace("<br", string.Empty);
								theresult2 = theresult.Split('>');
								theresult = theresult2[1];
								fin = theresult2[2];
								kk = theresult2[3];
							}
						}
					}
					// An empty id means not registered and "Error" means the server could not be
					// reached; neither unlocks.
					if (theresult == string.Empty) messageString = LanguageManager.GetText("IntroNotRegistered");
					if (theresult == "Error") messageString = LanguageManager.GetText("IntroValidate");
					// The device id is upper-cased before it is compared with the MAC list; a
					// match with status EXPIRED only sets a message.
					if (Containss(theMacList, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) if (kk == "EXPIRED") messageString = LanguageManager.GetText("IntroExpired");
					// Only a matching device with status VALID unlocks and records the expiration
					// text.
					if (Containss(theMacList, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) if (kk == "VALID")
						{
							GUIAbout.unlocked = true;
							GUIAbout.expiration = fin;
						}
					// Any other real id, except "Unassigned", means the code belongs to another
					// computer; "Unassigned" sets no message and does not unlock.
					if (theresult != null && theresult != "Error" && !Containss(theMacList, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned") messageString = LanguageManager.GetText("IntroComputer");
					Debug.Log("Subscription Unlocked: " + GUIAbout.unlocked);
				}
				else
				{
					// Coins are zeroed first, so every path that does not reach a matching device
					// leaves 0.
					GUIAbout.koins = 0;
					string ppkey = GUIAbout.generatePassword(theemail, "PayPerPlay");
					int pubkoins = 0;
					if (ppkey == thecode)
					{
						WWWForm post = new WWWForm();
						post.AddField("id", "null");
						post.AddField("Key", thecode);
						form = new WWW(GUIAbout.thepaddress, post);
						yield return form;
						if (!string.IsNullOrEmpty(form.error)) theresult = "Error";
						else
						{
							theresult = form.text;
							if (theresult != null && theresult != string.Empty)
							{
								theresult = theresult.Replace("<br", string.Empty);
								theresult2 = theresult.Split('>');
								theresult = theresult2[1];
								// For this server, piece 2 of the split reply is the coin balance
								// rather than an expiration.
								pubkoins = UnityBuiltins.parseInt(theresult2[2]);
							}
						}
						if (theresult == null)
						{
							form = new WWW(GUIAbout.thepaddress, post);
							yield return new WaitForSeconds(2 * Time.timeScale);
							yield return form;
							if (!string.IsNullOrEmpty(form.error)) theresult = "Error";
							else
							{
								theresult = form.text;
								if (theresult != null && theresult != string.Empty)
								{
									theresult = theresult.Replace("<br", string.Empty);
									theresult2 = theresult.Split('>');
									theresult = theresult2[1];
									pubkoins = UnityBuiltins.parseInt(theresult2[2]);
								}
							}
						}
						if (theresult == string.Empty) messageString = LanguageManager.GetText("IntroNotRegistered");
						if (theresult == "Error") messageString = LanguageManager.GetText("IntroCoinsValidate");
						if (Containss(theMacList, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
						{
							GUIAbout.koins = pubkoins;
							// A matching device with fewer than 1 coin gets the finished message
							// and a balance of exactly 0.
							if (pubkoins < 1)
							{
								messageString = LanguageManager.GetText("IntroCoinsFinished");
								GUIAbout.koins = 0;
							}
						}
						if (theresult != null && theresult != "Error" && !Containss(theMacList, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned") messageString = LanguageManager.GetText("IntroComputer");
						Debug.Log("Koins Unlocked: " + GUIAbout.koins);
					}
					else
					{
						// The last code kind uses the game name as the label; when it does not
						// match, the message is shown only when unibill is off.
						string thekey = GUIAbout.generatePassword(theemail, gameNameKEY);
						if (thekey != thecode)
						{
							GUIAbout.unlocked = false;
							if (!GUIAbout.unibill) messageString = LanguageManager.GetText("IntroEmailKeyCode");
						}
						else
						{
							// On OSXDashboardPlayer a matching key unlocks with no server call.
							if (Application.platform == RuntimePlatform.OSXDashboardPlayer)
							{
								GUIAbout.unlocked = true;
							}
							else
							{
								WWWForm post = new WWWForm();
								post.AddField("id", "null");
								post.AddField("Game", gameNameKEY);
								post.AddField("Key", thecode);
								form = new WWW(GUIAbout.themaddress, post);
								yield return form;
								if (!string.IsNullOrEmpty(form.error)) theresult = "Error";
								else theresult = form.text;
								if (theresult == null)
								{
									form = new WWW(GUIAbout.themaddress, post);
									yield return new WaitForSeconds(2 * Time.timeScale);
									yield return form;
									if (!string.IsNullOrEmpty(form.error)) theresult = "Error";
									else theresult = form.text;
								}
								if (theresult == string.Empty)
								{
									messageString = LanguageManager.GetText("IntroNotRegistered");
									GUIAbout.unlocked = false;
								}
								// Unlike the subscription and coin checks, a network error unlocks
								// here.
								if (theresult == "Error") GUIAbout.unlocked = true;
								if (Containss(theMacList, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) GUIAbout.unlocked = true;
								// A reply naming another device locks the game even though the key
								// matched.
								if (theresult != null && theresult != "Error" && !Containss(theMacList, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
								{
									messageString = LanguageManager.GetText("IntroComputer");
									GUIAbout.unlocked = false;
								}

							}
						}
					}
				}
			}
			else
				GUIAbout.unlocked = false;
		}
		// Only Steam builds fetch the published version and mayorversion text; on error the local
		// values copied earlier are kept.
		if (appStore == AppStore.Steam)
		{
			WWW www = new WWW("http://www.quabetix.example/" + gameNameURL + "/downloads/version.txt");
			yield return www;
			if (string.IsNullOrEmpty(www.error)) publishedversion = www.text;
			www = new WWW("http://www.quabetix.example/" + gameNameURL + "/downloads/mayorversion.txt");
			yield return www;
			if (string.IsNullOrEmpty(www.error)) publmayorversion = www.text;
		}
		allchecks = true;
		yield return null;
	}

	public virtual void OnGUI()
	{
		// Scales the GUI uniformly by Screen.width / widthLimit, so layout uses a virtual width of
		// widthLimit; with widthLimit 800 and a 1600x900 screen, the scale is 2 and height is
		// 800*900/1600 = 450.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
		int width = GUISettingss.widthLimit;
		int height = (GUISettingss.widthLimit * Screen.height) / Screen.width;
		GUI.skin = skinrest;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		// The label is 400 units wide, centred, and placed at 10% of the virtual height.
		GUI.Label(new Rect(width / 2 - 200, height * .1f, 400, 50), messageString);
		// The alignment is restored because the skin's label style is shared by other GUI code.
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
	}

	public virtual void Update()
	{
		// The normal exit needs all four conditions; the time scale is raised to 6 before the
		// level loads, and TresDm builds that are still locked go to "About".
		if (!GetComponent<AudioSource>().isPlaying && allchecks && Splash.copyDone && LanguageManager.allDone)
		{
			Time.timeScale = 6;
			if (appStore == AppStore.TresDm && !GUIAbout.unlocked) Application.LoadLevel("About");
			else Application.LoadLevel("Game");
		}
		// Timeout exit: after 15 seconds at timeScale 1 (the threshold scales with timeScale), the
		// unlock is recomputed only from the local game key, discarding subscription or server
		// results.
		if (Time.time > 15 * Time.timeScale && Splash.copyDone)
		{
			GUIAbout.unlocked = false;
			if (theemail.get_length() > 6)
			{
				string thkey = GUIAbout.generatePassword(theemail, gameNameKEY);
				if (thkey == thecode)
				{
					GUIAbout.unlocked = true;
				}
			}
			else GUIAbout.unlocked = false;
			Time.timeScale = 6;
			if (appStore == AppStore.TresDm && !GUIAbout.unlocked) Application.LoadLevel("About");
			else Application.LoadLevel("Game");
		}
	}

	/// <summary>
	/// Scans every entry without stopping early and returns true if any entry equals palabra; an
	/// empty array gives false.
	/// </summary>
	public virtual bool Containss(string[] arreglo, string palabra)
	{
		bool flag = false;
		for (int i = 0; i < arreglo.get_length(); i++)
			if (arreglo[i] == palabra)
				flag = true;
		return flag;
	}
}
