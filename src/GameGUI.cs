/*
 * Draws the race HUD and the end-of-track panel for a motorbike track, and keeps the lap timer and
 * the player's stored best times. Start reads the shared GUISettingss state, loads the saved best
 * time for the current track and, for online tracks, fetches the track rating. Update starts, runs
 * and resets the timer from the camera-ready and end-reached flags, and handles D-pad menu
 * navigation through navRef. OnGUI draws the timer, the instructions and, once the end is reached,
 * the Restart and Next Track controls and rating stars. UpdateTrackTime then saves a new best
 * time, queries the server for the overall best and writes every time back to PlayerPrefs.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GameGUI : MonoBehaviour
{
	 public GUIStyle timerStyle;
	 
	 public GUIStyle timerStyle2;
	 
	 public GUIStyle trackStyle;
	 
	 public GUISkin leftSkin;
	 
	 public GUISkin centralSkin;
	 
	 public GUISkin rightSkin;
	 
	 public GUISkin aloneSkin;
	 
	 public GUISkin normalSkin;
	 
	 public GUISkin windowSkin;
	 
	 public GUISkin emptySkin;
	 
	 public GUISkin emptySkinPS3;
	 
	 public GUIStyle messageSTyle;
	 
	 public Texture2D instructionsImage;
	 
	 public Texture2D instructionsGamePad;
	 
	 public Texture2D[] playbackImgs;
	 
	 private float trackTime;
	 
	 /// <summary>
	 /// Elapsed race time in real seconds; it stops changing once GUISettingss.isEndReached is set.
	 /// </summary>
	 private float timer;
	 
	 /// <summary>
	 /// Stored best time for this track, or 6000 when the track has no entry, which OnGUI takes as
	 /// "no best time" and hides.
	 /// </summary>
	 private float bestTime;
	 
	 /// <summary>
	 /// Time.time at the moment counting began; timer is measured from it.
	 /// </summary>
	 private float offsetTime;
	 
	 private int minutes;
	 
	 private int seconds;
	 
	 private int fracSec;
	 
	 private bool startCounting;
	 
	 /// <summary>
	 /// Multiplier from scaled Time.time to real seconds, 1 / Time.timeScale, fixed in Start; with
	 /// a timeScale of 0.5 it is 2.
	 /// </summary>
	 private float conversionFactor;
	 
	 private LevelControl gameManager;
	 
	 private Camera mainCamera;
	 
	 private bool isInstructionsGone;
	 
	 private GameObject rider;
	 
	 /// <summary>
	 /// Index of this track's entry in trackTimeList as found by GetTrackTime, or the list length
	 /// when none was found; UpdateTrackTime writes the new best at this index.
	 /// </summary>
	 private int iter;
	 
	 private bool isTimeBeaten;
	 
	 private Rect loadErrorRect;
	 
	 private bool isWindows;
	 
	 private int supLimit;
	 
	 /// <summary>
	 /// Set once UpdateTrackTime has run for the current finish, so that calling it on every OnGUI
	 /// pass saves and uploads only once; Restart and GoToNextTrack clear it.
	 /// </summary>
	 private bool timecheck;
	 
	 /// <summary>
	 /// Text appended to the end message with the best time from all players; empty until the
	 /// server answers, or when the request fails.
	 /// </summary>
	 private string bestonline;
	 
	 private bool facebook;
	 
	 private bool twitter;
	 
	 private bool gamecenter;
	 
	 private string fbresponse;
	 
	 /// <summary>
	 /// Server rating of an online track; -1 after a failed request, which hides the stars and
	 /// limits navigation to Restart and Next Track.
	 /// </summary>
	 private float rating;
	 
	 public Texture2D[] stars;
	 
	 public Texture2D emptystar;
	 
	 public Texture2D halfstar;
	 
	 public Texture2D fullstar;
	 
	 /// <summary>
	 /// Whether the player may no longer rate this track; true for tracks that are not online, or
	 /// once the track is in GUISettingss.ratedTracks.
	 /// </summary>
	 private bool rated;
	 
	 public Texture2D logoMini;
	 
	 private bool videoSaved;
	 
	 /// <summary>
	 /// Vertical shift applied to the end panel and its controls.
	 /// </summary>
	 private int yOffset;
	 
	 /// <summary>
	 /// Key passed to LanguageManager.GetText for the centre label: the track name, then "Ready",
	 /// "GO" or empty.
	 /// </summary>
	 private string titlestate;
	 
	 /// <summary>
	 /// Camera-ready flag from the previous Update, used to detect when it switches on or off.
	 /// </summary>
	 private bool prevcamReady;
	 
	 /// <summary>
	 /// True until the camera first becomes ready, so the first falling edge of that flag does not
	 /// bring back "Ready".
	 /// </summary>
	 private bool firstpass;
	 
	 public Font gothFont;
	 
	 /// <summary>
	 /// Size of the virtual GUI space set in OnGUI; width is GUISettingss.widthLimit and height
	 /// keeps the screen's aspect ratio.
	 /// </summary>
	 private int maxwidth;
	 
	 private int maxheight;
	 
	 /// <summary>
	 /// Gamepad menu focus: 0 is Restart, 1 is Next Track, and 11 to 15 are the one to five star
	 /// buttons.
	 /// </summary>
	 private int navRef;
	 
	 /// <summary>
	 /// Debounce for D-pad navigation: InputManager.GetButton reports a held button, so one step is
	 /// taken per press and the flag is set again only when both D-pad directions are released on
	 /// both pads.
	 /// </summary>
	 private bool bodyLeanZero;
	 
	 public GameGUI()
	{
		this.yOffset = -50;
		this.bodyLeanZero = true;
	}
	
	public virtual   void  Start()
	{
		// Focus starts at Next Track; an online track that has not been rated starts on the fifth
		// star (15) instead.
		this.firstpass = true;
		this.prevcamReady = GUISettingss.isCameraReady;
		this.titlestate = GUISettingss.trackName.Replace("_", " ");
		StartCoroutine(this.TimedTitleChange("Ready", 12));
		this.videoSaved = false;
		if (GUISettingss.trackType == Track.ONLINE_TYPE)
		{
			StartCoroutine(this.GetRating());
		}
		this.rated = true;
		this.navRef = 1;
		if (GUISettingss.trackType == Track.ONLINE_TYPE)
		{
			this.rated = false;
			this.navRef = 15;
			// ratedTracks is checked for null before Contains, so a missing list counts as not
			// rated.
			if (GUISettingss.ratedTracks != null && ((IList)GUISettingss.ratedTracks).Contains(GUISettingss.trackName))
			{
				this.rated = true;
				this.navRef = 1;
			}
		}
		this.bestonline = string.Empty;
		this.timecheck = false;
		this.gameManager = ((LevelControl)(GameObject.Find("Manager").GetComponent(typeof(LevelControl))));
		this.mainCamera = Camera.main;
		// Taken once here, so a later change to Time.timeScale does not affect the conversion.
		this.conversionFactor = 1 / Time.timeScale;
		this.bestTime = this.GetTrackTime();
		// When instructions are turned off they count as already dismissed.
		this.isInstructionsGone = !GUISettingss.showInstructions;
		this.isTimeBeaten = false;
		this.loadErrorRect = new Rect((Camera.main.pixelWidth * 0.5f) - 125, (Camera.main.pixelHeight * 0.5f) - 85, 250, 170);
		this.isWindows = Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer || Application.platform == UnityEngine.RuntimePlatform.WindowsEditor;
		this.facebook = false;
		this.twitter = false;
		this.gamecenter = false;
		// Language indices above 5 switch all four text styles to gothFont.
		if (LanguageManager.loadedLang > 5)
		{
			this.timerStyle.font = this.gothFont;
			this.timerStyle2.font = this.gothFont;
			this.trackStyle.font = this.gothFont;
			this.messageSTyle.font = this.gothFont;
		}
	}
	
	/// <summary>
	/// Sets titlestate after waitTime seconds; Start and Update use it to step the centre label
	/// along after 12 seconds.
	/// </summary>
	public virtual   IEnumerator TimedTitleChange( string newTitle ,  float waitTime )
	{
		yield return new WaitForSeconds(waitTime);
		this.titlestate = newTitle;
	}
	
	public virtual   void  Update()
	{
		// The rider object is looked up only after the bike clone exists, and only until it is
		// found.
		if ((this.rider == null) && (GameObject.Find("Moto(Clone)") != null))
		{
			this.rider = GameObject.Find("Moto(Clone)/Rider/CADERA");
		}
		// The timer starts on the first frame the camera is ready outside a replay, and it is
		// zeroed again if the camera stops being ready while no checkpoint has been reached.
		if ((!this.startCounting && GUISettingss.isCameraReady) && !GUISettingss.isOnReplay)
		{
			this.startCounting = true;
			this.offsetTime = Time.time;
		}
		else
		{
			if (((GUISettingss.checkpoints.length == 0) && this.startCounting) && !GUISettingss.isCameraReady)
			{
				this.startCounting = false;
				this.timer = 0;
			}
		}
		if (this.startCounting && !GUISettingss.isEndReached)
		{
			// Example: offsetTime 10, Time.time 25 and timeScale 0.5 give (25 - 10) * 2 = 30 real
			// seconds.
			this.timer = ((Time.time - this.offsetTime) * this.conversionFactor);
		}
		if (((!this.isInstructionsGone && Input.anyKeyDown)) || GUISettingss.isTrackOfNewVersion)
		{
			this.isInstructionsGone = true;
		}
		if (this.rider)
		{
			// LockControl.check is set once the rider's x position is at least 0 or the timer
			// reaches 30 seconds.
			if (((this.rider.transform.position.x >= 0)) || !(this.timer < 30))
			{
				LockControl.check = true;
			}
		}
		// Gamepad navigation of the end panel; it runs only after the track is finished.
		if (GUISettingss.PS3 && GUISettingss.isEndReached)
		{
			if ((((!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2)) && !InputManager.GetButton("DPR", 1)) && !InputManager.GetButton("DPR", 2)))
			{
				this.bodyLeanZero = true;
			}
			if (this.bodyLeanZero)
			{
				if (((Input.GetKeyDown("left") || InputManager.GetButton("DPL", 1)) || InputManager.GetButton("DPL", 2)))
				{
					if (GUINavegation.paused)
					{
						return;
					}
					this.bodyLeanZero = false;
					this.navRef--;
					// When no rating can be given, focus stays on 0 or 1; otherwise moving left
					// from Next Track enters the stars, and focus cannot go below the first star
					// (11).
					if (this.rated || (this.rating == -1))
					{
						if (this.navRef < 0)
						{
							this.navRef = 0;
						}
						if (this.navRef > 1)
						{
							this.navRef = 1;
						}
					}
					else
					{
						if (this.navRef < 11)
						{
							this.navRef = 11;
						}
					}
				}
			}
			if (this.bodyLeanZero)
			{
				if (((Input.GetKeyDown("right") || InputManager.GetButton("DPR", 1)) || InputManager.GetButton("DPR", 2)))
				{
					if (GUINavegation.paused)
					{
						return;
					}
					this.bodyLeanZero = false;
					this.navRef++;
					// With rating possible, moving right from the stars stops at 15; from 0 it
					// goes to 1.
					if (this.rated || (this.rating == -1))
					{
						if (this.navRef > 1)
						{
							this.navRef = 1;
						}
					}
					else
					{
						if (this.navRef > 15)
						{
							this.navRef = 15;
						}
					}
				}
			}
			if (((Input.GetKeyDown("space") || InputManager.GetButtonDown("A", 1)) || InputManager.GetButtonDown("A", 2)))
			{
				if (GUINavegation.paused)
				{
					return;
				}
				// Same reset as the Restart button in OnGUI: clearing timecheck lets
				// UpdateTrackTime run again on the next finish.
				if (this.navRef == 0)
				{
					this.timecheck = false;
					this.videoSaved = false;
					this.startCounting = false;
					GUISettingss.isEndReached = false;
					this.timer = 0;
					StartCoroutine(this.gameManager.RestartLevel(true));
					this.isTimeBeaten = false;
				}
				if (this.navRef == 1)
				{
					if (!GUISettingss.isOnReplay)
					{
						this.GoToNextTrack();
						return;
					}
				}
				// A star focus of 11 to 15 sends a rating of 1 to 5 and moves focus back to Next
				// Track; any other value is clamped to 0 or 1.
				if ((((!this.rated && this.navRef > 10)) && (this.navRef < 16)))
				{
					StartCoroutine(this.SetRating(this.navRef - 10));
					this.navRef = 1;
				}
				else
				{
					if (this.navRef > 1)
					{
						this.navRef = 1;
					}
					if (this.navRef < 0)
					{
						this.navRef = 0;
					}
				}
			}
		}
		// On the rising edge of camera-ready the label shows "GO", and it is cleared 12 seconds
		// later.
		if ((GUISettingss.isCameraReady && !this.prevcamReady))
		{
			this.titlestate = "GO";
			this.firstpass = false;
			StartCoroutine(this.TimedTitleChange(string.Empty, 12));
		}
		if ((!GUISettingss.isCameraReady && this.prevcamReady && !this.firstpass))
		{
			this.titlestate = "Ready";
		}
		this.prevcamReady = GUISettingss.isCameraReady;
	}
	
	/// <summary>
	/// Moves to the next track in the list for the current track type, going back to index 0 past
	/// the end, and reloads the "Game" scene.
	/// </summary>
	public virtual   void  GoToNextTrack()
	{
		this.timecheck = false;
		GUISettingss.listIndex++;
		this.supLimit = 0;
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
		{
			this.supLimit = GUISettingss.trackList.Length;
		}
		else
		{
			if (GUISettingss.trackType == Track.ONLINE_TYPE)
			{
				this.supLimit = GUISettingss.onlineTrackList.Length;
			}
			else
			{
				this.supLimit = GUISettingss.customTrackList.Length;
			}
		}
		if (GUISettingss.listIndex >= this.supLimit)
		{
			GUISettingss.listIndex = 0;
		}
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
		{
			GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
		}
		else
		{
			if (GUISettingss.trackType == Track.ONLINE_TYPE)
			{
				GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
			}
			else
			{
				GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
			}
		}
		GUISettingss.isEndReached = false;
		Application.LoadLevel("Game");
	}
	
	public virtual   void  OnGUI()
	{
		// Scales the GUI so that GUISettingss.widthLimit virtual units span the screen width; if
		// widthLimit were 1000 on a 1920 by 1080 screen, the scale is 1.92 and maxheight is 1000 *
		// 1080 / 1920 = 562.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(((float)Screen.width / (1f * GUISettingss.widthLimit)), ((float)Screen.width) / GUISettingss.widthLimit, 1));
		this.maxwidth = GUISettingss.widthLimit;
		this.maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
		// A track that needs a newer version gets only a modal error window, and nothing else is
		// drawn.
		if (GUISettingss.isTrackOfNewVersion)
		{
			GUI.skin = this.windowSkin;
			this.loadErrorRect = GUI.Window(50, this.loadErrorRect, new GUI.WindowFunction(this.DisplayLoadingErrorWindow), LanguageManager.GetText("New Version Required"));
			return;
		}
		GUI.skin = this.normalSkin;
		GUI.Label(new Rect(10, this.maxheight - 25, 200, 20), LanguageManager.GetText("Time:") + " " + this.FormatTime(this.timer), this.timerStyle);
		if (!(this.bestTime >= 6000))
		{
			GUI.Label(new Rect(this.maxwidth - 260, this.maxheight - 25, 250, 20), LanguageManager.GetText("Best:") + " " + this.FormatTime(this.bestTime), this.timerStyle2);
		}
		GUI.Label(new Rect((this.maxwidth * 0.5f) - 300, this.maxheight - 25, 600, 20), LanguageManager.GetText(this.titlestate), this.trackStyle);
		// Instructions are shown until a key is pressed and only while the camera is not ready
		// yet; the gamepad and keyboard layouts place different labels over their images.
		if (!this.isInstructionsGone)
		{
			if (!GUISettingss.isCameraReady)
			{
				if (GUISettingss.PS3)
				{
					// For language indices above 5 the image is drawn 5 units lower, at -195
					// instead of -200.
					if (LanguageManager.loadedLang > 5)
					{
						GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) - 195, 800, 400), this.instructionsGamePad);
					}
					else
					{
						GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) - 200, 800, 400), this.instructionsGamePad);
					}
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) - 30, 155, 60), LanguageManager.GetText("Lean Front"), this.timerStyle2);
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) + 27, 155, 60), LanguageManager.GetText("Lean Back"), this.timerStyle2);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 235, (this.maxheight * 0.5f) - 105, 145, 60), LanguageManager.GetText("Pause"), this.timerStyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 235, (this.maxheight * 0.5f) - 75, 145, 60), LanguageManager.GetText("Forward"), this.timerStyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 235, (this.maxheight * 0.5f) - 45, 145, 60), LanguageManager.GetText("Reverse"), this.timerStyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 235, (this.maxheight * 0.5f) - 15, 145, 60), LanguageManager.GetText("Brake"), this.timerStyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 40, (this.maxheight * 0.5f) + 140, 200, 60), LanguageManager.GetText("Camera"), this.messageSTyle);
				}
				else
				{
					if (LanguageManager.loadedLang > 5)
					{
						GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) - 195, 800, 400), this.instructionsImage);
					}
					else
					{
						GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) - 200, 800, 400), this.instructionsImage);
					}
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 400, (this.maxheight * 0.5f) + 70, 200, 60), LanguageManager.GetText("Lean Back"), this.messageSTyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 240, (this.maxheight * 0.5f) + 170, 200, 60), LanguageManager.GetText("Lean Front"), this.messageSTyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 30, (this.maxheight * 0.5f) + 170, 200, 60), LanguageManager.GetText("Reverse"), this.messageSTyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 180, (this.maxheight * 0.5f) + 70, 200, 60), LanguageManager.GetText("Forward"), this.messageSTyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 105, (this.maxheight * 0.5f) - 176, 200, 60), LanguageManager.GetText("Zoom Out"), this.messageSTyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 105, (this.maxheight * 0.5f) + 15, 200, 60), LanguageManager.GetText("Brake"), this.messageSTyle);
					GUI.Label(new Rect((this.maxwidth * 0.5f) - 315, (this.maxheight * 0.5f) - 120, 200, 60), LanguageManager.GetText("Retire"), this.timerStyle2);
					GUI.Label(new Rect((this.maxwidth * 0.5f) + 110, (this.maxheight * 0.5f) - 120, 200, 60), LanguageManager.GetText("Restart"), this.timerStyle);
				}
			}
		}
		// Everything below is the end-of-track panel, shown only after finishing and never during
		// a replay.
		if (!GUISettingss.isEndReached)
		{
			return;
		}
		if (GUISettingss.isOnReplay)
		{
			return;
		}
		if (GUISettingss.PS3)
		{
			if (GUISettingss.trackType == Track.ONLINE_TYPE)
			{
				// Panel height depends on track type: 380 for online tracks to fit the stars, 280
				// for original tracks and 200 for custom ones.
				GUI.Box(new Rect((this.maxwidth * 0.5f) - 250, ((this.maxheight * 0.5f) - 100) + this.yOffset, 500, 380), string.Empty);
			}
			if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
			{
				GUI.Box(new Rect((this.maxwidth * 0.5f) - 250, ((this.maxheight * 0.5f) - 100) + this.yOffset, 500, 280), string.Empty);
			}
			if (GUISettingss.trackType == Track.CUSTOM_TYPE)
			{
				GUI.Box(new Rect((this.maxwidth * 0.5f) - 250, ((this.maxheight * 0.5f) - 100) + this.yOffset, 500, 200), string.Empty);
			}
			if (GUINavegation.paused)
			{
				GUI.enabled = false;
			}
			string strMessage = this.DisplayMessage();
			GUI.Label(new Rect((this.maxwidth * 0.5f) - 200, (this.maxheight * 0.5f) - 100, 400, 300), strMessage, this.messageSTyle);
			// Started on every OnGUI pass; the timecheck flag makes only the first call do the
			// work.
			StartCoroutine(this.UpdateTrackTime());
			GUI.skin = this.leftSkin;
			// Each one-item SelectionGrid draws as selected when its slot matches navRef: the grid
			// gets navRef minus its slot and returns 0 when selected or clicked, else the value it
			// was given. With navRef 1, Restart gets 1 and returns 1, and Next Track gets 0 and
			// returns 0, so navRef stays 1.
			this.navRef = GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) - 150, ((this.maxheight * 0.5f) + 20) + this.yOffset, 150, 60), this.navRef, new string[]{LanguageManager.GetText("Restart")}, 1);
			GUI.skin = this.rightSkin;
			this.navRef = 1 + GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) - 0, ((this.maxheight * 0.5f) + 20) + this.yOffset, 150, 60), this.navRef - 1, new string[]{LanguageManager.GetText("Next Track")}, 1);
			if (GUINavegation.paused)
			{
				GUI.enabled = true;
			}
		}
		else
		{
			if (GUISettingss.trackType == Track.ONLINE_TYPE)
			{
				GUI.Box(new Rect((this.maxwidth * 0.5f) - 250, ((this.maxheight * 0.5f) - 100) + this.yOffset, 500, 380), string.Empty);
			}
			if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
			{
				GUI.Box(new Rect((this.maxwidth * 0.5f) - 250, ((this.maxheight * 0.5f) - 100) + this.yOffset, 500, 280), string.Empty);
			}
			if (GUISettingss.trackType == Track.CUSTOM_TYPE)
			{
				GUI.Box(new Rect((this.maxwidth * 0.5f) - 250, ((this.maxheight * 0.5f) - 100) + this.yOffset, 500, 200), string.Empty);
			}
			string message = this.DisplayMessage();
			GUI.Label(new Rect((this.maxwidth * 0.5f) - 200, ((this.maxheight * 0.5f) - 60) + this.yOffset, 400, 80), message, this.messageSTyle);
			StartCoroutine(this.UpdateTrackTime());
			GUI.skin = this.leftSkin;
			// Restart resets the timer, the save guard and the end flag, then restarts the level
			// through LevelControl.
			if (GUI.Button(new Rect((this.maxwidth * 0.5f) - 150, ((this.maxheight * 0.5f) + 20) + this.yOffset, 150, 60), LanguageManager.GetText("Restart")))
			{
				this.timecheck = false;
				this.videoSaved = false;
				this.startCounting = false;
				GUISettingss.isEndReached = false;
				this.timer = 0;
				StartCoroutine(this.gameManager.RestartLevel(true));
				this.isTimeBeaten = false;
			}
			GUI.skin = this.centralSkin;
			if (Screen.fullScreen)
			{
				GUI.enabled = true;
			}
			GUI.skin = this.rightSkin;
			if (GUI.Button(new Rect((this.maxwidth * 0.5f) + 0, ((this.maxheight * 0.5f) + 20) + this.yOffset, 150, 60), LanguageManager.GetText("Next Track")))
			{
				this.GoToNextTrack();
			}
		}
		// The stars appear only for online tracks whose rating loaded; a rating of -1 hides them.
		if (this.rating <= -1)
		{
			return;
		}
		if (GUISettingss.trackType != Track.ONLINE_TYPE)
		{
			return;
		}
		if (!this.rated)
		{
			GUI.Label(new Rect((this.maxwidth * 0.5f) - 100, ((this.maxheight * 0.5f) + 180) + this.yOffset, 200, 30), LanguageManager.GetText("Rate this Track"), this.messageSTyle);
		}
		else
		{
			GUI.Label(new Rect((this.maxwidth * 0.5f) - 100, ((this.maxheight * 0.5f) + 180) + this.yOffset, 200, 30), LanguageManager.GetText("Track Rating"), this.messageSTyle);
		}
		GUI.skin = this.emptySkin;
		// Star images come from RatingToStars and are filled in after GetRating or SetRating
		// completes.
		GUI.Box(new Rect((this.maxwidth * 0.5f) - 75, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.stars[0]);
		GUI.Box(new Rect((this.maxwidth * 0.5f) - 45, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.stars[1]);
		GUI.Box(new Rect((this.maxwidth * 0.5f) - 15, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.stars[2]);
		GUI.Box(new Rect((this.maxwidth * 0.5f) + 15, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.stars[3]);
		GUI.Box(new Rect((this.maxwidth * 0.5f) + 45, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.stars[4]);
		if (GUISettingss.PS3)
		{
			// The five one-item grids for slots 11 to 15 use the same highlight scheme as Restart
			// and Next Track; they are drawn only while the focus is on a star.
			if ((!this.rated && (this.navRef > 10)) && (this.navRef < 16))
			{
				GUI.skin = this.emptySkinPS3;
				this.navRef = 11 + GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) - 75, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.navRef - 11, new string[]{string.Empty}, 1);
				this.navRef = 12 + GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) - 45, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.navRef - 12, new string[]{string.Empty}, 1);
				this.navRef = 13 + GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) - 15, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.navRef - 13, new string[]{string.Empty}, 1);
				this.navRef = 14 + GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) + 15, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.navRef - 14, new string[]{string.Empty}, 1);
				this.navRef = 15 + GUI.SelectionGrid(new Rect((this.maxwidth * 0.5f) + 45, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), this.navRef - 15, new string[]{string.Empty}, 1);
			}
		}
		else
		{
			if (!this.rated)
			{
				GUI.skin = this.emptySkinPS3;
				// The invisible buttons drawn over the stars each send that star's rating of 1 to
				// 5.
				if (GUI.Button(new Rect((this.maxwidth * 0.5f) - 75, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), string.Empty))
				{
					StartCoroutine(this.SetRating(1));
				}
				if (GUI.Button(new Rect((this.maxwidth * 0.5f) - 45, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), string.Empty))
				{
					StartCoroutine(this.SetRating(2));
				}
				if (GUI.Button(new Rect((this.maxwidth * 0.5f) - 15, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), string.Empty))
				{
					StartCoroutine(this.SetRating(3));
				}
				if (GUI.Button(new Rect((this.maxwidth * 0.5f) + 15, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), string.Empty))
				{
					StartCoroutine(this.SetRating(4));
				}
				if (GUI.Button(new Rect((this.maxwidth * 0.5f) + 45, ((this.maxheight * 0.5f) + 200) + this.yOffset, 30, 30), string.Empty))
				{
					StartCoroutine(this.SetRating(5));
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true if any "name|time" entry in trackTimeList has the current track name before its
	/// first '|'.
	/// </summary>
	public virtual   bool IsTrackCompleted()
	{
		string rankName = string.Empty;
		for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
		{
			rankName = ((GUISettingss.trackTimeList[i] as string).Split(new char[]{'|'}))[0];
			if (rankName.Equals(GUISettingss.trackName))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the 1-based position of the current track in onlineTrackList, or 0 if it is not
	/// listed.
	/// </summary>
	public virtual   int GetIndexFromName()
	{
		for (int i = 0; i < GUISettingss.onlineTrackList.Length; i++)
		{
			if (GUISettingss.onlineTrackList[i].Equals(GUISettingss.trackName))
			{
				return i + 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Counts the trackTimeList entries whose name matches an original track; a track listed twice
	/// is counted twice.
	/// </summary>
	public virtual   int OriginalCompleted()
	{
		string rankName = string.Empty;
		int _completed = 0;
		for (int j = 0; j < GUISettingss.trackList.Length; j++)
		{
			for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
			{
				rankName = ((GUISettingss.trackTimeList[i] as string).Split(new char[]{'|'}))[0];
				if (rankName.Equals(GUISettingss.trackList[j]))
				{
					_completed++;
				}
			}
		}
		return _completed;
	}
	
	/// <summary>
	/// Counts trackTimeList entries for online tracks at indices from through to - 2; for from 0
	/// and to 5, indices 0 to 3 are checked.
	/// </summary>
	public virtual   int OnlineCompleted( int from ,  int to )
	{
		string rankName = string.Empty;
		int _completed = 0;
		for (int j = from; j < to - 1; j++)
		{
			for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
			{
				rankName = ((GUISettingss.trackTimeList[i] as string).Split(new char[]{'|'}))[0];
				if (rankName.Equals(GUISettingss.onlineTrackList[j]))
				{
					_completed++;
				}
			}
		}
		return _completed;
	}
	
	/// <summary>
	/// Window callback for the new-version error: both the Ok button and the small corner button
	/// load the "Settings" scene, and the window can be dragged.
	/// </summary>
	public virtual   void DisplayLoadingErrorWindow( int windowID )
	{
		GUI.Label(new Rect(20, 50, 210, 100), LanguageManager.GetText("Please Update"));
		if (GUI.Button(new Rect(95, 120, 60, 30), "Ok"))
		{
			Application.LoadLevel("Settings");
		}
		// The skin is reset to the default for the small corner button, which sits at x 230 on
		// Windows and x 5 elsewhere.
		GUI.skin = null;
		if (GUI.Button(new Rect(this.isWindows?230:5, 5, 13, 13), string.Empty))
		{
			Application.LoadLevel("Settings");
		}
		GUI.DragWindow();
	}
	
	/// <summary>
	/// Formats seconds as minutes, seconds and hundredths, each as two digits; 75.5 gives 1, 15 and
	/// 50, so "01:15:50". The results are also kept in the minutes, seconds and fracSec fields.
	/// </summary>
	public virtual   string FormatTime( float	dataTime )
	{
		this.minutes = (int)((dataTime * 0.016666668f));
		this.seconds = (int)((dataTime % 60));
		this.fracSec = (int)(((dataTime - Mathf.Floor(dataTime)) * 100));
		return string.Format("{0:00}:{1:00}:{2:00}", this.minutes, this.seconds, this.fracSec);
	}
	
	/// <summary>
	/// After a new best time, shows that time; otherwise shows the completion text followed by
	/// bestonline.
	/// </summary>
	public virtual   string DisplayMessage()
	{
		return this.isTimeBeaten?LanguageManager.GetText("Best Time") + " " + this.FormatTime(this.timer):LanguageManager.GetText("Track Completed") + this.bestonline;
	}
	
	/// <summary>
	/// Scans "name|time" entries for the current track and parses the part after the first '|'; it
	/// also leaves the matching index in iter for UpdateTrackTime.
	/// </summary>
	public virtual   float GetTrackTime()
	{
		string rankName = string.Empty;
		this.iter = GUISettingss.trackTimeList.length;
		for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
		{
			rankName = ((GUISettingss.trackTimeList[i] as string).Split(new char[]{'|'}))[0];
			if (rankName.Equals(GUISettingss.trackName))
			{
				this.iter = i;
				break;
			}
		}
		return (this.iter >= GUISettingss.trackTimeList.length)?6000:UnityBuiltins.parseFloat((((GUISettingss.trackTimeList[this.iter]) as string).Split(new char[]{'|'}))[1]);
	}
	
	/// <summary>
	/// Runs the end-of-track save once per finish: it stores the new best, asks the server for the
	/// overall best on tracks that are not custom, and then saves all times.
	/// </summary>
	public virtual   IEnumerator UpdateTrackTime()
	{
		if (!this.timecheck)
		{
			this.timecheck = true;
			// A time equal to the stored best does not count as beaten.
			if (!(this.timer >= this.bestTime))
			{
				this.bestTime = this.timer;
				GUISettingss.trackTimeList[this.iter] = GUISettingss.trackName + "|" + this.timer.ToString();
				this.isTimeBeaten = true;
			}
			if (GUISettingss.trackType != Track.CUSTOM_TYPE)
			{
				// The time is sent with an MD5 hash of its text plus a fixed suffix; the server's
				// answer is parsed as a float in seconds.
				string hash = Md5.Md5Sum(this.timer.ToString() + "HASH_SALT_PLACEHOLDER");
				WWW gettime = new WWW("http://www.game-server.example/Motorbike/GetTime.php?Track=" + GUISettingss.trackName.Replace(" ", "_") + "&Time=" + this.timer + "&Hash=" + hash);
				yield return gettime;
				if (gettime.error != null)
				{
					this.bestonline = string.Empty;
				}
				else
				{
					this.bestonline = "\n\n" + LanguageManager.GetText("All Players Best:") + " " + this.FormatTime(UnityBuiltins.parseFloat(gettime.text));
				}
			}
			// The PlayerPrefs write happens only after the web request has finished, because the
			// coroutine waits on it first.
			string strTimes = string.Empty;
			for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
			{
				strTimes = strTimes + GUISettingss.trackTimeList[i];
				if (i < (GUISettingss.trackTimeList.length - 1))
				{
					// The separator goes only between entries, so there is no trailing separator.
					strTimes = strTimes + "　";
				}
			}
			PlayerPrefs.SetString("TrackTimes", strTimes);
		}
	}
	
	/// <summary>
	/// Stops replay playback, waits one second, then starts playback again with false.
	/// </summary>
	public virtual   IEnumerator StopPlay()
	{
		Recorder.Instance.StopPlayBack();
		yield return new WaitForSeconds(1);
		Recorder.Instance.StartPlayback(false);
	}
	
	/// <summary>
	/// Fetches the track's rating with the same hash scheme as the time request; any error sets
	/// rating to -1, and the stars are refreshed in either case.
	/// </summary>
	public virtual   IEnumerator GetRating()
	{
		string fileName = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(fileName + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.game-server.example/Motorbike/GetRating.php?Track=" + fileName + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			this.rating = -1;
		}
		else
		{
			this.rating = UnityBuiltins.parseFloat(getrating.text);
		}
		this.RatingToStars();
	}
	
	/// <summary>
	/// Sends the player's 1 to 5 rating and takes the answer as the new average. Only on success is
	/// the track marked rated and added to ratedTracks, so Start treats it as rated next time.
	/// </summary>
	public virtual   IEnumerator SetRating( int myRating )
	{
		string fileName = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(fileName + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.game-server.example/Motorbike/SetRating.php?Track=" + fileName + "&Rating=" + myRating + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			this.rating = -1;
		}
		else
		{
			this.rating = UnityBuiltins.parseFloat(getrating.text);
			this.rated = true;
			GUISettingss.ratedTracks.Push(GUISettingss.trackName);
		}
		this.RatingToStars();
	}
	
	/// <summary>
	/// Star i is full above i - 0.25, half above i - 0.75 and empty otherwise. A rating of 3.4
	/// gives full, full, full, half, empty; -1 gives five empty stars.
	/// </summary>
	public virtual   void RatingToStars()
	{
		for (int i = 1; i < 6; i++)
		{
			if (!(this.rating <= (i - 0.25f)))
			{
				this.stars[i - 1] = this.fullstar;
			}
			else
			{
				if (!(this.rating <= (i - 0.75f)))
				{
					this.stars[i - 1] = this.halfstar;
				}
				else
				{
					this.stars[i - 1] = this.emptystar;
				}
			}
		}
	}
	
}
