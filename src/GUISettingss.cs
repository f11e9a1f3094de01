/*
 * Drives a Unity IMGUI settings and track-selection menu with three horizontally sliding pages
 * (rider and bike, track, options) and a row of twelve language flags. Public static fields hold
 * the chosen track, rider, bike, volumes, toggles and navigation focus, so other scenes can read
 * them. Start calls LoadTrackList, which maps the saved trackName to a list index and starts the
 * UpdateTrackImage coroutine. From then on, Update and OnGUI move listIndex and trackSliderPos,
 * and each settled change reloads the preview image. Online tracks are read from a local copy when
 * one matches, or downloaded through TrackDownloader, and GetRating then fetches a score that
 * RatingToStars turns into five star textures. When PS3 is set, Update also runs D-pad and button
 * navigation through the focus value navRef, and OnGUI enables only the control that has focus.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

/// <summary>
/// A scene component: the instance fields are skins and textures assigned in the inspector, and the
/// static fields are menu state shared with the rest of the game.
/// </summary>
[System.Serializable]
public class GUISettingss : MonoBehaviour
{
	// Fields
	public GUISkin skintop;
	/// <summary>
	/// skintop, skinmiddle and skinbottom style stacked single-cell SelectionGrids so they look
	/// like one column; the terrain picker uses them in both layouts, and the track-type picker
	/// uses them in the PS3 layout.
	/// </summary>
	public GUISkin skinmiddle;
	public GUISkin skinbottom;
	public GUISkin skinrest;
	/// <summary>
	/// skinleft, skincenter and skinright style the three track-type buttons laid out in a row in
	/// the non-PS3 layout.
	/// </summary>
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	/// <summary>
	/// Frame drawn as an empty button over the track preview in the non-PS3 layout; skinImagePS3
	/// plays the same role in the PS3 layout.
	/// </summary>
	public GUISkin skinImage;
	public GUISkin skinImagePS3;
	/// <summary>
	/// Skins for the left and right step buttons beside the non-PS3 preview, which move listIndex
	/// by one.
	/// </summary>
	public GUISkin skinArrowLeft;
	public GUISkin skinArrowRight;
	/// <summary>
	/// Skin with no decoration, used when drawing the five rating star textures as labels.
	/// </summary>
	public GUISkin emptySkin;
	public GUISkin skinTracks;
	/// <summary>
	/// Shown in place of the preview when an online download fails and listIndex is not 0.
	/// </summary>
	public Texture2D noImage;
	/// <summary>
	/// Placeholder copied into trackImage while a download runs or when no local copy exists.
	/// </summary>
	public Texture2D loadingImage;
	/// <summary>
	/// Its pixels are stamped into the corner of the preview of a completed track; it must hold
	/// exactly 20x20 pixels to fit the SetPixels block used for this.
	/// </summary>
	public Texture2D checkedImage;
	/// <summary>
	/// Rider and bike preview, drawn 360 pixels square in the PS3 layout and 400 in the other
	/// layout.
	/// </summary>
	public RenderTexture rendTexture;
	/// <summary>
	/// This component reads and writes only some of the public statics below: track selection,
	/// volumes, rider and bike choices, toggles, language and navRef. The code here does not touch
	/// the others.
	/// </summary>
	[NonSerialized]
	public static bool retrace;
	[NonSerialized]
	public static bool lineEnded;
	[NonSerialized]
	public static bool isObjectInstanced;
	[NonSerialized]
	public static bool isLineEdit = true;
	[NonSerialized]
	public static Rect objectsWindowRect;
	[NonSerialized]
	public static bool isSaving;
	[NonSerialized]
	public static bool isLoading;
	[NonSerialized]
	public static bool isHelping;
	[NonSerialized]
	public static bool isTakingImage;
	[NonSerialized]
	public static bool isLoadingFiles;
	[NonSerialized]
	public static float maxCubeHeight = 1200f;
	[NonSerialized]
	public static float maxLineHeight = 1200f;
	[NonSerialized]
	public static float lineWidth = 100f;
	[NonSerialized]
	public static float blockSize = 160f;
	[NonSerialized]
	public static float deltaObjectPos = 20f;
	[NonSerialized]
	public static float maxObstacleAngle = 30f;
	[NonSerialized]
	public static float obstacleRotation = 22.5f;
	[NonSerialized]
	public static float gridSeparation = 50f;
	[NonSerialized]
	public static UnityScript.Lang.Array selectedObjects;
	[NonSerialized]
	public static int maximumTotalWeight = 110;
	[NonSerialized]
	public static bool isTerrainLoaded;
	[NonSerialized]
	public static bool isGhostByke;
	[NonSerialized]
	public static float minCamPosZ = -600f;
	[NonSerialized]
	public static float maxCamPosZ = -3000f;
	[NonSerialized]
	public static float limCamPosX = 2250f;
	[NonSerialized]
	public static float limCamPosY = 1300f;
	[NonSerialized]
	public static float cameraSpeed = 400f;
	[NonSerialized]
	public static int currentTotalWeight;
	/// <summary>
	/// Name of the selected track as shown in the lists. GetIndexFromName maps it to listIndex at
	/// startup and falls back to 0 when it is not found, and UpdateTrackImage overwrites it
	/// whenever the selection changes.
	/// </summary>
	[NonSerialized]
	public static string trackName = "01 - Basics_Bumps";
	[NonSerialized]
	public static bool classicControl;
	[NonSerialized]
	public static bool isPlayStarted;
	[NonSerialized]
	public static bool isCameraReady;
	[NonSerialized]
	public static bool canPlay;
	[NonSerialized]
	public static bool isPilotCrashed;
	[NonSerialized]
	public static bool isEndReached;
	[NonSerialized]
	public static float birdLimitX = 3000f;
	[NonSerialized]
	public static float birdLimitY = 1400f;
	[NonSerialized]
	public static float birdLimitZ = 1500f;
	/// <summary>
	/// Sound effect volume, kept in 0 to 1 by the slider range and the D-pad clamps in Update.
	/// </summary>
	[NonSerialized]
	public static float volumeFX = 1f;
	/// <summary>
	/// Music volume, kept in 0 to 0.5 by the slider range and the D-pad clamps.
	/// </summary>
	[NonSerialized]
	public static float volumeBG = 0.5f;
	/// <summary>
	/// Index of one of four terrain buttons (0 to 3). Loading a track overwrites it with the
	/// track's own terrainIndex.
	/// </summary>
	[NonSerialized]
	public static int selectedTerrain;
	[NonSerialized]
	public static bool startNewGame = true;
	/// <summary>
	/// The track-type grids and the clamp in Update treat this as 0 to 2, in the order Original,
	/// Online, Custom; it picks which of the three lists listIndex refers to.
	/// </summary>
	[NonSerialized]
	public static int trackType;
	/// <summary>
	/// trackList and customTrackList must be set before Start, because Update reads their Length
	/// every frame without a null check. onlineTrackList must be set before LoadTrackList, which
	/// reads its Length directly.
	/// </summary>
	[NonSerialized]
	public static string[] trackList;
	[NonSerialized]
	public static string[] onlineTrackList;
	[NonSerialized]
	public static string[] customTrackList;
	/// <summary>
	/// Index of the selected language flag, 0 to 11, one per entry of skinFlags.
	/// </summary>
	[NonSerialized]
	public static int defaultLanguage;
	/// <summary>
	/// Position of the selected track within the list chosen by trackType; trackSliderPos mirrors
	/// it as a float for the slider.
	/// </summary>
	[NonSerialized]
	public static int listIndex;
	[NonSerialized]
	public static Vector3 checkpoint;
	[NonSerialized]
	public static Quaternion checkpointR;
	[NonSerialized]
	public static UnityScript.Lang.Array checkpoints;
	[NonSerialized]
	public static bool showInstructions = true;
	[NonSerialized]
	public static bool showControls = true;
	[NonSerialized]
	public static bool fastRender = true;
	[NonSerialized]
	public static bool fasterRender = true;
	[NonSerialized]
	public static int widthLimit = 1280;
	[NonSerialized]
	public static Vector3[] currentTrackPoints;
	[NonSerialized]
	public static GameObject radioStation;
	/// <summary>
	/// Set to false while a track download runs. Arrow, D-pad and slider navigation of the list is
	/// ignored or undone until it turns true again.
	/// </summary>
	[NonSerialized]
	public static bool isOnlineTrackLoaded = true;
	/// <summary>
	/// Each entry is a string whose part before the first '|' is a track name; IsTrackCompleted and
	/// ResetCompletedTrack match on that part only.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array trackTimeList;
	[NonSerialized]
	public static UnityScript.Lang.Array ratedTracks = new UnityScript.Lang.Array();
	/// <summary>
	/// Only the Length of this array is used, as the upper clamp for trackType; the labels on
	/// screen come from LanguageManager.
	/// </summary>
	private string[] trackTypes;
	/// <summary>
	/// trackType as of the previous frame; Update compares against it to notice a type switch and
	/// reset the list position.
	/// </summary>
	private int previousTrackType;
	[NonSerialized]
	public static int pilot;
	/// <summary>
	/// Only the Length is used, as the wrap point when cycling pilot (four entries give 0 to 3).
	/// </summary>
	private string[] selPilot;
	[NonSerialized]
	public static int bike;
	/// <summary>
	/// Only the Length is used, as the upper clamp for bike in D-pad navigation.
	/// </summary>
	private string[] selBike;
	[NonSerialized]
	public static int riderStyle;
	[NonSerialized]
	public static int bikeStyle;
	[NonSerialized]
	public static bool invertControls;
	[NonSerialized]
	public static bool analogControl;
	[NonSerialized]
	public static bool horizControls;
	[NonSerialized]
	public static bool accelControl;
	[NonSerialized]
	public static Vector2 trackScrollPos;
	/// <summary>
	/// Entries with '|'-separated fields, indexed like onlineTrackList; field 1 is read as the
	/// author name. An entry with no '|' would make that read throw.
	/// </summary>
	private string[] longOnlineTrackList;
	/// <summary>
	/// Reused between loads when it exists: its trackName and trackType are overwritten before each
	/// Load call instead of creating a new Track.
	/// </summary>
	private Track track;
	/// <summary>
	/// Holds "by:" plus the author name. UpdateTrackImage compares it with the cached track's
	/// author to decide whether a local copy matches the listed online track.
	/// </summary>
	private string trackAuthor;
	private string[] terrains;
	/// <summary>
	/// A 200x150 texture owned by this component; every replacement destroys the old texture first.
	/// </summary>
	private Texture2D trackImage;
	/// <summary>
	/// Float slider value; Mathf.Floor of it becomes listIndex once the slider stops moving.
	/// </summary>
	private float trackSliderPos;
	private float trackSliderMaxPos;
	/// <summary>
	/// trackSliderPos of the previous frame; equal values mean the slider stopped this frame.
	/// </summary>
	private float prevTrackSliderPos;
	/// <summary>
	/// False while the slider is moving or a new preview is still pending. It blocks the arrow
	/// buttons and the start-game action, and it is true again once a load succeeds.
	/// </summary>
	private bool isImageLoaded;
	/// <summary>
	/// Becomes true when onlineTrackList has entries; it enables the Online track-type button.
	/// </summary>
	private bool isOnlineListLoaded;
	private bool isTrackFound;
	[NonSerialized]
	public static bool isOnReplay;
	/// <summary>
	/// Rating of the current online track. A value of -1 means none, and stars are drawn only when
	/// it is above 0.
	/// </summary>
	private float rating;
	/// <summary>
	/// Loop counter held as a field and shared by IsTrackCompleted, ResetCompletedTrack and
	/// RatingToStars; each of them resets it before use.
	/// </summary>
	private int i;
	private string pair;
	private string trackRanking;
	private string hash;
	private WWW getrating;
	private string trackName2;
	private char firstChar;
	private int char2Int;
	/// <summary>
	/// Set by an arrow click so the slider-settled logic in Update does not start a second load.
	/// UpdateTrackImage clears it for original and custom tracks, and GetRating clears it for
	/// online tracks; it is also cleared at once when the click hits a list end.
	/// </summary>
	private bool isButtonPressed;
	/// <summary>
	/// GetRating waits on this flag for online tracks; LoadTrackList sets it.
	/// </summary>
	private bool isAllLoaded;
	private int totalCount;
	private int totalWeight;
	private int totalSta;
	private int totalDyn;
	/// <summary>
	/// settingsGroup as of the previous frame; a difference starts AnimateGroup.
	/// </summary>
	private int prevGroup;
	/// <summary>
	/// Index of the visible page: 0 rider and bike, 1 track, 2 options. The multiplayer D-pad path
	/// can set 3.
	/// </summary>
	private int settingsGroup;
	/// <summary>
	/// Horizontal pixel offset of the page strip; each page is 550 pixels apart, with page 1 at
	/// offset 0.
	/// </summary>
	private int groupOffset;
	private int slidelimit;
	private bool touchmoved;
	/// <summary>
	/// True from the start of GetRating until it ends; it blocks starting another rating request
	/// and, on PS3, changes of track type or list position.
	/// </summary>
	public bool isDownloadingRating;
	[NonSerialized]
	public static bool isTrackOfNewVersion;
	[NonSerialized]
	public static bool firstTime;
	/// <summary>
	/// Five star textures filled by RatingToStars; OnGUI reads indices 0 to 4, so the array needs
	/// at least five slots.
	/// </summary>
	public Texture2D[] stars;
	public Texture2D emptystar;
	public Texture2D halfstar;
	public Texture2D fullstar;
	/// <summary>
	/// Twelve flag skins, one per language index, read by index 0 to 11 in OnGUI.
	/// </summary>
	public GUISkin[] skinFlags;
	public GUISkin arrowLeft;
	public GUISkin arrowRight;
	public GUIStyle CustomText;
	[NonSerialized]
	public static string langsVersions;
	/// <summary>
	/// Language index as of the previous OnGUI pass, used to load a new language only once per
	/// change.
	/// </summary>
	private int prevLang;
	/// <summary>
	/// maxwidth and maxheight are the layout size in GUI units: the real screen size, or a
	/// 1280-wide virtual size when the GUI is scaled.
	/// </summary>
	private int maxwidth;
	private int maxheight;
	private bool isMobile;
	[NonSerialized]
	public static bool gamePad;
	[NonSerialized]
	public static bool PS3;
	/// <summary>
	/// Counts frames that a vertical D-pad direction stays held after the first step. Past 50, each
	/// frame steps again, and on release a full reload is triggered.
	/// </summary>
	private int scrollcount;
	[NonSerialized]
	public static bool multiplayer;
	/// <summary>
	/// PS3 focus index. 0 is the rider buttons (sub-index butRef), 2 bike, 3 track type, 4 track
	/// list, 5 terrain, 7 sound, 8 music, 9 options (optRef) and 10 the multiplayer buttons
	/// (but2Ref). Negative values -1, -2 and -3 are cycled by the Y or B buttons, and -2 shows and
	/// steps the language flags.
	/// </summary>
	[NonSerialized]
	public static int navRef;
	/// <summary>
	/// Selected option on the options page: 0 show instructions, 1 classic controller, 2 faster
	/// render.
	/// </summary>
	private int optRef;
	/// <summary>
	/// Selected rider button, 0 to 3: pilot, outfit, bike, colour.
	/// </summary>
	private int butRef;
	private int but2Ref;
	/// <summary>
	/// Edge flags for the D-pad: they turn true only once no direction on that axis is held, so a
	/// held direction moves focus once instead of every frame.
	/// </summary>
	private bool bodyLeanZero;
	private bool bodyLeanVertZero;

	// Methods
	public GUISettingss()
	{
		// Of the arrays set here, only their lengths are used, as clamps and wrap points;
		// on-screen labels come from LanguageManager.
		this.trackTypes = new String[] {
			"Original",
			"Online",
			"Custom"
		};
		this.selPilot = new String[] {
			"Jason",
			"Ryan",
			"Zoe",
			"Kate"
		};
		this.selBike = new String[] {
			"Trials",
			"Enduro"
		};
		this.trackAuthor = String.Empty;
		this.terrains = new String[] {
			"Spring",
			"Summer",
			"Fall",
			"Winter"
		};
		this.trackName2 = String.Empty;
		// The menu opens on page 1, the track page, which puts groupOffset at 0.
		this.settingsGroup = 1;
	}

	public virtual void Start()
	{
		this.prevGroup = this.settingsGroup;
		// Offset for the starting page: page 1 gives 0, page 0 gives 550 and page 2 gives -550.
		this.groupOffset = (this.settingsGroup - 1) * -550;
		// Created on first use so the completion scans can iterate even if nothing has filled the
		// list yet.
		if (GUISettingss.trackTimeList == null) {
			GUISettingss.trackTimeList = new UnityScript.Lang.Array();
		}
		GUISettingss.isOnReplay = false;
		this.isAllLoaded = false;
		// Temporary blank preview, replaced as soon as UpdateTrackImage finishes a load.
		this.trackImage = new Texture2D(200, 150);
		Screen.showCursor = true;
		// Starting as loaded keeps Update's slider-settled branch from firing before LoadTrackList
		// has set the index.
		this.isImageLoaded = true;
		this.isOnlineListLoaded = false;
		this.longOnlineTrackList = null;
		// Provisional value; GetIndexFromName inside LoadTrackList recomputes listIndex and the
		// slider from trackName.
		this.trackSliderPos = (float)GUISettingss.listIndex;
		this.previousTrackType = GUISettingss.trackType;
		this.isDownloadingRating = false;
		GUISettingss.firstTime = true;
		this.slidelimit = (int)(Screen.height - (0.5f*Screen.height*GUISettingss.widthLimit/Screen.width + 260)*Screen.width/GUISettingss.widthLimit);
		this.touchmoved = false;
		this.LoadTrackList();
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			this.isMobile = true;
		}
		this.prevLang = GUISettingss.defaultLanguage;
		// On PS3 the focus starts on the track list, which matches the track page shown first.
		GUISettingss.navRef = 4;
		GUISettingss.multiplayer = false;
	}

	/// <summary>
	/// Runs every frame: keeps the slider range in step with the current list, turns slider,
	/// keyboard and mouse changes into preview and rating loads, handles PS3 navigation, and starts
	/// the page animation when settingsGroup has changed.
	/// </summary>
	public virtual void Update()
	{
		// The slider maximum is the last valid index, so an empty list gives -1.
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
			this.trackSliderMaxPos = (float)GUISettingss.trackList.Length - 1;
		}
		else {
			if (GUISettingss.trackType == Track.ONLINE_TYPE) {
				this.trackSliderMaxPos = GUISettingss.onlineTrackList == null ? 0 : GUISettingss.onlineTrackList.Length - 1;
			}
			else {
				this.trackSliderMaxPos = (float)GUISettingss.customTrackList.Length - 1;
			}	
		}
		// Switching track type jumps to the top of the new list and reloads the preview.
		if (GUISettingss.trackType != this.previousTrackType) {
			GUISettingss.listIndex = 0;
			this.trackSliderPos = (float)GUISettingss.listIndex;
			this.StartCoroutine_Auto(this.UpdateTrackImage());
		}
		this.previousTrackType = GUISettingss.trackType;
		// The slider did not move this frame, yet the image is marked stale (it moved earlier) and
		// no arrow click is pending. For online lists the reload also waits for the mouse release,
		// so dragging does not start a download per entry. Example: dragging from 2.0 to 5.7 and
		// letting go loads index 5.
		if ((((this.prevTrackSliderPos - this.trackSliderPos) == 0) && (!this.isImageLoaded)) && (!this.isButtonPressed) && (GUISettingss.trackType != Track.ONLINE_TYPE || (GUISettingss.trackType == Track.ONLINE_TYPE && Input.GetMouseButtonUp(0)))) {
			// While a download runs the new position is refused and the slider snaps back to
			// listIndex.
			if (GUISettingss.isOnlineTrackLoaded) {
				GUISettingss.listIndex = (int)Mathf.Floor(this.trackSliderPos);
				this.StartCoroutine_Auto(this.UpdateTrackImage());
			}
			else {
				this.trackSliderPos = (float)GUISettingss.listIndex;
			}
		}
		else {
			// While the mouse is still held on an online list, only a locally cached preview is
			// shown and nothing is downloaded.
			if ((((this.prevTrackSliderPos - this.trackSliderPos) == 0) && (!this.isImageLoaded)) && ((!this.isButtonPressed) && (GUISettingss.trackType == Track.ONLINE_TYPE && Input.GetMouseButton(0)))) {
				GUISettingss.listIndex = (int)Mathf.Floor(this.trackSliderPos);
				this.UpdateTempTrackImage();
			}
			else {
				// Any slider movement not caused by an arrow marks the preview stale; the reload
				// happens on the first still frame.
				if (this.prevTrackSliderPos != this.trackSliderPos && !this.isButtonPressed) {
					this.isImageLoaded = false;
				}
			}
		}
		this.prevTrackSliderPos = this.trackSliderPos;
		// The R key forces a fresh download of the current online track, ignoring any cached copy.
		if (Input.GetKeyDown("r")) {
			if (trackType == Track.ONLINE_TYPE) {
				this.StartCoroutine_Auto(this.RedownloadTrack());
			}
		}
		// A mouse release on the online list fetches the rating, unless an arrow click already
		// started its own request.
		if ((!this.isDownloadingRating&&Input.GetKeyUp(KeyCode.Mouse0))) {
			if (GUISettingss.trackType == Track.ONLINE_TYPE) {
				if (!this.isButtonPressed) {
				   this.StartCoroutine_Auto(this.GetRating());
				}
			}
		}
		if (GUISettingss.PS3) {
			// Horizontal edge reset: once neither left nor right is held on either pad, the next
			// press counts.
			if ((!InputManager.GetButton("DPL", 1)&&!InputManager.GetButton("DPL", 2))&&(!InputManager.GetButton("DPR", 1)&&!InputManager.GetButton("DPR", 2))) {
				this.bodyLeanZero = true;
			}
			// Vertical release: if a held scroll ran past 50 frames, only names were updated
			// during it, so the preview and rating are loaded now.
			if ((!InputManager.GetButton("DPD", 1)&&!InputManager.GetButton("DPD", 2))&&(!InputManager.GetButton("DPU", 1)&&!InputManager.GetButton("DPU", 2))) {
				this.bodyLeanVertZero = true;
				if (this.scrollcount > 50) {
					this.scrollcount = 0;
					this.StartCoroutine_Auto(this.UpdateTrackImage());
					if (!this.isDownloadingRating) {
						if (GUISettingss.trackType == Track.ONLINE_TYPE) {
							this.StartCoroutine_Auto(this.GetRating());
						}
					}
				}
			}
			if (this.bodyLeanZero) {
				// Left moves focus back and skips slots that are not in use. Example: from 7 it
				// goes to 6, then 5, and the page becomes 1. From 3 it goes to 2, which selects
				// page 0 and resets focus to 0.
				if ((Input.GetKeyDown("left")||InputManager.GetButton("DPL", 1))||InputManager.GetButton("DPL", 2)) {
					this.bodyLeanZero = false;
					// Returning here while paused also skips the page-change check at the end of
					// Update for this frame.
					if (GUINavegation.paused) {
						return;
					}
					if (GUISettingss.navRef > -1) {
						GUISettingss.navRef--;
						if (GUISettingss.navRef < 0) {
							GUISettingss.navRef = 0;
						}
						if (GUISettingss.navRef == 1) {
							GUISettingss.navRef = 0;
						}
						if (GUISettingss.navRef == 2) {
							this.settingsGroup = 0;
						}
						if (GUISettingss.navRef == 2) {
							GUISettingss.navRef = 0;
						}
						if (GUISettingss.navRef == 6) {
							GUISettingss.navRef = 5;
						}
						if (GUISettingss.navRef == 5) {
							this.settingsGroup = 1;
						}
						if (GUISettingss.multiplayer && GUISettingss.navRef == 9) {
							this.settingsGroup = 2;
						}
					}
					else {
						if (GUISettingss.navRef == -2) {
							GUISettingss.defaultLanguage--;
							if (GUISettingss.defaultLanguage < 0) {
								GUISettingss.defaultLanguage = 0;
							}
						}
					}
				}
			}
			if (this.bodyLeanZero) {
				// Right moves focus forward and skips unused slots. Example: from 0 it goes to 1,
				// then 3, and the page becomes 1. From 5 it goes to 6, which selects page 2 and
				// jumps to 7. Without multiplayer the focus is capped at 9.
				if ((Input.GetKeyDown("right")||InputManager.GetButton("DPR", 1))||InputManager.GetButton("DPR", 2)) {
					this.bodyLeanZero = false;
					if (GUINavegation.paused) {
						return;
					}
					if (GUISettingss.navRef > -1) {
						GUISettingss.navRef++;
						if (GUISettingss.navRef > 10) {
							GUISettingss.navRef = 10;
						}
						if (GUISettingss.navRef == 1) {
							GUISettingss.navRef = 3;
						}
						if (GUISettingss.navRef == 2) {
							GUISettingss.navRef = 3;
						}
						if (GUISettingss.navRef == 3) {
							this.settingsGroup = 1;
						}
						if (GUISettingss.navRef == 6) {
							this.settingsGroup = 2;
							GUISettingss.navRef = 7;
						}
						if (GUISettingss.multiplayer && GUISettingss.navRef == 10) {
							this.settingsGroup = 3;
						}
						if (!GUISettingss.multiplayer && GUISettingss.navRef > 9) {
							GUISettingss.navRef = 9;
						}
					}
					else {
						// At -2 right steps the language index, capped at 11 to match twelve
						// flags.
						if (GUISettingss.navRef == -2) {
							GUISettingss.defaultLanguage++;
							if (GUISettingss.defaultLanguage > 11) {
								GUISettingss.defaultLanguage = 11;
							}
						}
					}
				}
			}
			// The first press steps the focused control once. While held, scrollcount grows, and
			// past 50 frames the list, sound and music step every frame.
			if (Input.GetKeyDown("up")||InputManager.GetButton("DPU", 1)||InputManager.GetButton("DPU", 2)) {
				if (this.bodyLeanVertZero) {
					this.bodyLeanVertZero = false;
					if (GUINavegation.paused) {
						return;
					}
					if (GUISettingss.navRef == 0) {
						this.butRef--;
						if (this.butRef < 0) {
							this.butRef = 0;
						}
					}
					if (GUISettingss.navRef == 2) {
						GUISettingss.bike--;
						if (GUISettingss.bike < 0) {
							GUISettingss.bike = 0;
						}
					}
					if (GUISettingss.navRef == 3) {
						// The track type cannot change during a rating request or a download;
						// returning skips the rest of Update for this frame.
						if (this.isDownloadingRating || !GUISettingss.isOnlineTrackLoaded) {
							return;
						}
						GUISettingss.trackType--;
						if (GUISettingss.trackType < 0) {
							GUISettingss.trackType = 0;
						}
					}
					if (GUISettingss.navRef == 4) {
						if (!this.isDownloadingRating) {
							if (GUISettingss.isOnlineTrackLoaded) {
								// Moving above the first entry clamps to 0 without a reload; a
								// rating request still starts for online lists in both cases.
								GUISettingss.listIndex--;
								if (GUISettingss.listIndex >= 0) {
									if (GUISettingss.isOnlineTrackLoaded) {
										this.trackSliderPos = (float)GUISettingss.listIndex;
										this.prevTrackSliderPos = this.trackSliderPos;
										this.StartCoroutine_Auto(this.UpdateTrackImage());
									}
								}
								else {
									GUISettingss.listIndex = 0;
								}
								if (!this.isDownloadingRating) {
									if (GUISettingss.trackType == Track.ONLINE_TYPE) {
										this.StartCoroutine_Auto(this.GetRating());
									}
								}
							}
						}
					}
					if (GUISettingss.navRef == 5) {
						GUISettingss.selectedTerrain--;
						if (GUISettingss.selectedTerrain < 0) {
							GUISettingss.selectedTerrain = 0;
						}
					}
					// The PS3 volume sliders have their maximum at the top, so up raises the
					// value. A step of 0.05 covers the 0 to 1 range in 20 presses, and 0.025 does
					// the same for music's 0 to 0.5.
					if (GUISettingss.navRef == 7) {
						GUISettingss.volumeFX += 0.05f;
						if (!(GUISettingss.volumeFX <= 1f)) {
							GUISettingss.volumeFX = 1f;
						}
					}
					if (GUISettingss.navRef == 8) {
						GUISettingss.volumeBG += 0.025f;
						if (!(GUISettingss.volumeBG <= 0.5f)) {
							GUISettingss.volumeBG = 0.5f;
						}
					}
					if (GUISettingss.navRef == 9) {
						this.optRef--;
						if (this.optRef < 0) {
							this.optRef = 0;
						}
					}
					if (GUISettingss.navRef == 10) {
						this.but2Ref--;
						if (this.but2Ref < 0) {
							this.but2Ref = 0;
						}
					}
					// From the language row, up returns focus to the first control of the current
					// page: page 0 gives 0, page 1 gives 4 and page 2 gives 9.
					if (GUISettingss.navRef == -2) {
						if (this.settingsGroup == 0) {
							GUISettingss.navRef = 0;
						}
						if (this.settingsGroup == 1) {
							GUISettingss.navRef = 4;
						}
						if (this.settingsGroup == 2) {
							GUISettingss.navRef = 9;
						}
					}
				}
				else {
					// Held-scroll repeat: list steps here change only the shown name through
					// UpdateTrackName, leaving the heavier preview load for the release.
					this.scrollcount++;
					if (this.scrollcount > 50) {
						if (GUISettingss.navRef == 4) {
							if (!this.isDownloadingRating) {
								if (GUISettingss.isOnlineTrackLoaded) {
									GUISettingss.listIndex--;
									if (GUISettingss.listIndex >= 0) {
										this.trackSliderPos = (float)GUISettingss.listIndex;
										this.UpdateTrackName();
									}
									else {
										GUISettingss.listIndex = 0;
									}
								}
							}
						}
						if (GUISettingss.navRef == 7) {
							// Repeat steps are half the single-press steps, so a held direction
							// changes volume more finely.
							GUISettingss.volumeFX += 0.025f;
							if (!(GUISettingss.volumeFX <= 1f)) {
								GUISettingss.volumeFX = 1f;
							}
						}
						if (GUISettingss.navRef == 8) {
							GUISettingss.volumeBG += 0.0125f;
							if (!(GUISettingss.volumeBG <= 0.5f)) {
								GUISettingss.volumeBG = 0.5f;
							}
						}
					}
				}
			}
			// Down mirrors up with the opposite direction and upper clamps: butRef to 3, bike to
			// the last selBike index, trackType to 2, terrain to 3, optRef to 2 and but2Ref to 3.
			if (Input.GetKeyDown("down")||InputManager.GetButton("DPD", 1)||InputManager.GetButton("DPD", 2)) {
				if (this.bodyLeanVertZero) {
					this.bodyLeanVertZero = false;
					if (GUINavegation.paused) {
						return;
					}
					if (GUISettingss.navRef == 0) {
						this.butRef++;
						if (this.butRef > 3) {
							this.butRef = 3;
						}
					}
					if (GUISettingss.navRef == 2) {
						GUISettingss.bike++;
						if (GUISettingss.bike > (this.selBike.Length - 1)) {
							GUISettingss.bike = this.selBike.Length - 1;
						}
					}
					if (GUISettingss.navRef == 3) {
						if (this.isDownloadingRating || !GUISettingss.isOnlineTrackLoaded) {
							return;
						}
						GUISettingss.trackType++;
						if (GUISettingss.trackType > (this.trackTypes.Length - 1)) {
							GUISettingss.trackType = this.trackTypes.Length - 1;
						}
					}
					if (GUISettingss.navRef == 4) {
						if (!this.isDownloadingRating) {
							if (GUISettingss.isOnlineTrackLoaded) {
								GUISettingss.listIndex++;
								// The step is accepted only while listIndex is inside the list for
								// the current type; otherwise listIndex is clamped to that list's
								// last index.
								if (((GUISettingss.trackType == Track.ORIGINAL_TYPE) && (GUISettingss.listIndex < GUISettingss.trackList.Length)) || ((GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.listIndex < GUISettingss.onlineTrackList.Length) || (GUISettingss.trackType == Track.CUSTOM_TYPE && GUISettingss.listIndex < GUISettingss.customTrackList.Length))) {
									if (GUISettingss.isOnlineTrackLoaded) {
										this.trackSliderPos = (float)GUISettingss.listIndex;
										this.prevTrackSliderPos = this.trackSliderPos;
										this.StartCoroutine_Auto(this.UpdateTrackImage());
									}
								}
								else {
									if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
										GUISettingss.listIndex = GUISettingss.trackList.Length - 1;
									}
									else {
										if (GUISettingss.trackType == Track.ONLINE_TYPE) {
											GUISettingss.listIndex = GUISettingss.onlineTrackList.Length - 1;
										}
										else {
											GUISettingss.listIndex = GUISettingss.customTrackList.Length - 1;
										}
									}
									this.trackSliderPos = (float)GUISettingss.listIndex;
								}
								if (!this.isDownloadingRating) {
									if (GUISettingss.trackType == Track.ONLINE_TYPE) {
										this.StartCoroutine_Auto(this.GetRating());
									}
								}
							}
						}
					}
					if (GUISettingss.navRef == 5) {
						GUISettingss.selectedTerrain++;
						if (GUISettingss.selectedTerrain > (this.terrains.Length - 1)) {
							GUISettingss.selectedTerrain = this.terrains.Length - 1;
						}
					}
					if (GUISettingss.navRef == 7) {
						// Down lowers volume with the same step sizes as up, clamped at 0.
						GUISettingss.volumeFX -= 0.05f;
						if (!(GUISettingss.volumeFX >= 0)) {
							GUISettingss.volumeFX = 0;
						}
					}
					if (GUISettingss.navRef == 8) {
						GUISettingss.volumeBG -= 0.025f;
						if (!(GUISettingss.volumeBG >= 0)) {
							GUISettingss.volumeBG = 0;
						}
					}
					if (GUISettingss.navRef == 9) {
						this.optRef++;
						if (this.optRef > 2) {
							this.optRef = 2;
						}
					}
					if (GUISettingss.navRef == 10) {
						this.but2Ref++;
						if (this.but2Ref > 3) {
							this.but2Ref = 3;
						}
					}
				}
				else {
					this.scrollcount++;
					if (this.scrollcount > 50) {
						if (GUISettingss.navRef == 4) {
							if (!this.isDownloadingRating) {
								if (GUISettingss.isOnlineTrackLoaded) {
									GUISettingss.listIndex++;
									if (((GUISettingss.trackType == Track.ORIGINAL_TYPE) && (GUISettingss.listIndex < GUISettingss.trackList.Length)) || ((GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.listIndex < GUISettingss.onlineTrackList.Length) || (GUISettingss.trackType == Track.CUSTOM_TYPE && GUISettingss.listIndex < GUISettingss.customTrackList.Length))) {
										this.trackSliderPos = (float)GUISettingss.listIndex;
										this.UpdateTrackName();
									}
									else {
										if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
											GUISettingss.listIndex = GUISettingss.trackList.Length - 1;
										}
										else {
											if (GUISettingss.trackType == Track.ONLINE_TYPE) {
												GUISettingss.listIndex = GUISettingss.onlineTrackList.Length - 1;
											}
											else {
												GUISettingss.listIndex = GUISettingss.customTrackList.Length - 1;
											}
										}
										this.trackSliderPos = (float)GUISettingss.listIndex;
									}
								}
							}
						}
						if (GUISettingss.navRef == 7) {
							GUISettingss.volumeFX -= 0.025f;
							if (!(GUISettingss.volumeFX >= 0)) {
								GUISettingss.volumeFX = 0;
							}
						}
						if (GUISettingss.navRef == 8) {
							GUISettingss.volumeBG -= 0.0125f;
							if (!(GUISettingss.volumeBG >= 0)) {
								GUISettingss.volumeBG = 0;
							}
						}
					}
				}
			}
			if (GUISettingss.PS3) {
				if (!GUINavegation.paused) {
					// The A button or Space activates the focused control: it toggles the selected
					// option, starts the game from the list once the preview has loaded, or cycles
					// a rider attribute.
					if ((InputManager.GetButtonDown("A", 1)||InputManager.GetButtonDown("A", 2))||Input.GetKeyDown("space")) {
						if (GUISettingss.navRef == 9) {
							if (this.optRef == 0) {
								GUISettingss.showInstructions = !GUISettingss.showInstructions;
							}
							if (this.optRef == 1) {
								GUISettingss.classicControl = !GUISettingss.classicControl;
							}
							if (this.optRef == 2) {
								GUISettingss.fasterRender = !GUISettingss.fasterRender;
							}
						}
						if (GUISettingss.navRef == 4) {
							if (this.isImageLoaded) {
								GUINavegation.gotoGame = true;
							}
						}
						if (GUISettingss.navRef == 0) {
							if (this.butRef == 0) {
								// The rider attributes wrap: pilot through the selPilot length,
								// outfit through 0 to 3, bike through 0 to 1 and colour through 0
								// to 4.
								GUISettingss.pilot++;
								if (GUISettingss.pilot >= this.selPilot.Length) {
									GUISettingss.pilot = 0;
								}
							}
							if (this.butRef == 1) {
								GUISettingss.riderStyle++;
								if (GUISettingss.riderStyle > 3) {
									GUISettingss.riderStyle = 0;
								}
							}
							if (this.butRef == 2) {
								GUISettingss.bike++;
								if (GUISettingss.bike > 1) {
									GUISettingss.bike = 0;
								}
							}
							if (this.butRef == 3) {
								GUISettingss.bikeStyle++;
								if (GUISettingss.bikeStyle > 4) {
									GUISettingss.bikeStyle = 0;
								}
							}
						}
						// With negative focus, A returns focus to the first control of the current
						// page.
						if (GUISettingss.navRef < 0) {
							if (this.settingsGroup == 0) {
								GUISettingss.navRef = 0;
							}
							if (this.settingsGroup == 1) {
								GUISettingss.navRef = 4;
							}
							if (this.settingsGroup == 2) {
								GUISettingss.navRef = 9;
							}
						}
					}
				}
			}
			if (GUISettingss.PS3) {
				// Y, B or the P key cycles focus: any control goes to -1, -1 goes to -2 (the
				// language row), -2 goes to -3, and -3 returns to the current page's first
				// control.
				if ((InputManager.GetButtonDown("Y", 1)||InputManager.GetButtonDown("B", 1))||Input.GetKeyDown("p")) {
					if (GUISettingss.navRef > -1) {
						GUISettingss.navRef = -1;
					}
					else {
						if (GUISettingss.navRef == -1) {
							GUISettingss.navRef = -2;
						}
						else {
							if (GUISettingss.navRef == -2) {
								GUISettingss.navRef = -3;
							}
							else {
								if (GUISettingss.navRef == -3) {
									if (this.settingsGroup == 0) {
										GUISettingss.navRef = 0;
									}
									if (this.settingsGroup == 1) {
										GUISettingss.navRef = 4;
									}
									if (this.settingsGroup == 2) {
										GUISettingss.navRef = 9;
									}
								}
							}
						}
					}
				}
			}
		}
		// settingsGroup can change in OnGUI (header arrows) or above (D-pad); the check here
		// starts one animation for the frame in which the change is seen.
		if (this.prevGroup != this.settingsGroup) {
			this.StartCoroutine_Auto(this.AnimateGroup());
		}
		this.prevGroup = this.settingsGroup;
	}

	/// <summary>
	/// Eases groupOffset toward (settingsGroup - 1) * -550 over 1.5 seconds. Because the start
	/// value is the offset of the previous frame, each frame closes a growing share of the
	/// remaining distance. After one second t is 0.5, and SmoothStep closes half the gap: from 0
	/// toward -550 that gives -275. The int cast drops fractions each frame.
	/// </summary>
	public virtual IEnumerator AnimateGroup()
	{
		float tTime = Time.time;
		while (Time.time < tTime + 1.5f) {
			this.groupOffset = (int)Mathf.SmoothStep((float)this.groupOffset, (float)((this.settingsGroup - 1) * -550), 0.5f*(Time.time - tTime));
			yield return null;
		}
	}

	/// <summary>
	/// Draws both layouts inside a group that slides horizontally by groupOffset, then the page
	/// header with its arrows, then the language flags.
	/// </summary>
	public virtual void OnGUI()
	{
		this.maxwidth = Screen.width;
		this.maxheight = Screen.height;
		// On narrow or mobile screens the GUI is scaled to a 1280-wide virtual canvas. Example: a
		// 640x480 screen gives a scale of 0.5, so maxwidth becomes 1280 and maxheight 960.
		if (Screen.width < GUISettingss.widthLimit || this.isMobile) {
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f*Screen.width/GUISettingss.widthLimit, 1.0f*Screen.width/GUISettingss.widthLimit, 1));
			this.maxwidth = GUISettingss.widthLimit;
			this.maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		// Height of the canvas in 1280-wide units, used by the non-PS3 layout for vertical
		// centring whether or not the GUI is scaled.
		int groupHeight = Screen.height * GUISettingss.widthLimit/Screen.width;
		int center = 1000;
		// The group's own x of 1000 lands at the middle of the layout when groupOffset is 0.
		// Example: with maxwidth 1280 the group starts at -360, so x 1000 falls at 640. Each page
		// is then 550 units further along.
		GUI.BeginGroup(new Rect(this.groupOffset - center + this.maxwidth*0.5f, 20, center * 2 + 200, groupHeight));
		if (GUISettingss.PS3) {
			GUI.skin = null;
			GUI.DrawTexture(new Rect(center - 810, this.maxheight*0.5f - 180, 360, 360), this.rendTexture, ScaleMode.StretchToFill, false, 0);
			// The rider preview is dimmed by a box unless focus is on the rider and bike controls,
			// navRef 0 to 2.
			if (GUISettingss.navRef < 0 || GUISettingss.navRef > 2) {
				GUI.Box(new Rect(center - 810, this.maxheight*0.5f - 180, 360, 360), String.Empty);
			}
			// In the PS3 layout, GUI.enabled follows navRef, so only the focused control is active
			// and looks highlighted.
			if (GUISettingss.navRef == 0) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUI.skin = this.skinrest;
			// Four single-cell grids act as one selector. Each grid gets butRef minus its position
			// and adds that position back, so an unclicked grid passes the value through and a
			// click sets butRef to its position. Example: with butRef 2, the first grid returns 2,
			// the second 1 + 1 and the third 2 + 0 (highlighted), so the value stays 2.
			this.butRef = GUI.SelectionGrid(new Rect(center - 940, this.maxheight*0.5f - 130, 120, 60), this.butRef, new String[] {
				LanguageManager.GetText("Pilot")
			}, 1);
			this.butRef = 1 + GUI.SelectionGrid(new Rect(center - 940, this.maxheight*0.5f - 60, 120, 60), this.butRef - 1, new String[] {
				LanguageManager.GetText("Outfit")
			}, 1);
			this.butRef = 2 + GUI.SelectionGrid(new Rect(center - 940, this.maxheight*0.5f + 10, 120, 60), this.butRef - 2, new String[] {
				LanguageManager.GetText("Bike")
			}, 1);
			this.butRef = 3 + GUI.SelectionGrid(new Rect(center - 940, this.maxheight*0.5f + 80, 120, 60), this.butRef - 3, new String[] {
				LanguageManager.GetText("Color")
			}, 1);
			if (GUISettingss.navRef == 3) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			int trackOffset = 180;
			GUI.skin = this.skintop;
			GUISettingss.trackType = GUI.SelectionGrid(new Rect(center - 470 + trackOffset, this.maxheight*0.5f - 100, 120, 60), GUISettingss.trackType, new String[] {
				LanguageManager.GetText("Original")
			}, 1);
			GUI.skin = this.skinmiddle;
			// The Online cell is disabled until the online list has entries.
			if (!this.isOnlineListLoaded && GUI.enabled) {
				GUI.enabled = false;
			}
			GUISettingss.trackType = 1 + GUI.SelectionGrid(new Rect(center - 470 + trackOffset, this.maxheight*0.5f - 40, 120, 60), GUISettingss.trackType - 1, new String[] {
				LanguageManager.GetText("Online")
			}, 1);
			// Focus 3 enables the Custom cell again after the Online check, but it is disabled
			// when there are no custom tracks.
			if (GUISettingss.navRef == 3) {
				GUI.enabled = true;
			}
			GUI.skin = this.skinbottom;
			if (GUISettingss.customTrackList.Length <= 0 && GUI.enabled) {
				GUI.enabled = false;
			}
			GUISettingss.trackType = 2 + GUI.SelectionGrid(new Rect(center - 470 + trackOffset, this.maxheight*0.5f + 20, 120, 60), GUISettingss.trackType - 2, new String[] {
				LanguageManager.GetText("Custom")
			}, 1);
			if (GUISettingss.navRef == 4) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUI.skin = this.skinrest;
			GUI.Label(new Rect(center - 310 + trackOffset, this.maxheight*0.5f - 160, 170, 40), this.trackName2);
			GUI.Label(new Rect(center - 140 + trackOffset, this.maxheight*0.5f - 160, 130, 40), this.trackAuthor);
			// Stars appear only for online tracks with a rating above 0; -1 hides them.
			if (!(this.rating <= 0) && GUISettingss.trackType == Track.ONLINE_TYPE) {
				GUI.skin = this.emptySkin;
				GUI.Label(new Rect(center - 218 + trackOffset, this.maxheight*0.5f - 120, 16, 16), this.stars[0]);
				GUI.Label(new Rect(center - 202 + trackOffset, this.maxheight*0.5f - 120, 16, 16), this.stars[1]);
				GUI.Label(new Rect(center - 186 + trackOffset, this.maxheight*0.5f - 120, 16, 16), this.stars[2]);
				GUI.Label(new Rect(center - 170 + trackOffset, this.maxheight*0.5f - 120, 16, 16), this.stars[3]);
				GUI.Label(new Rect(center - 154 + trackOffset, this.maxheight*0.5f - 120, 16, 16), this.stars[4]);
			}
			GUI.skin = null;
			GUI.DrawTexture(new Rect(center - 302 + trackOffset, this.maxheight*0.5f - 92, 245, 184), this.trackImage, ScaleMode.StretchToFill, false, 0);
			GUI.skin = this.skinImagePS3;
			// An empty button over the preview serves only as a frame; its click result is
			// ignored.
			GUI.Button(new Rect(center - 310 + trackOffset, this.maxheight*0.5f - 100, 260, 200), String.Empty);
			GUI.skin = this.skinTracks;
			// The slider value is pulled down to the new maximum, for example after switching to a
			// shorter list.
			if (!(this.trackSliderPos <= this.trackSliderMaxPos)) {
				this.trackSliderPos = this.trackSliderMaxPos;
			}
			// With one entry or none there is nothing to slide, so the slider is drawn with no
			// thumb style.
			if (!(this.trackSliderMaxPos <= 0)) {
				this.trackSliderPos = GUI.VerticalSlider(new Rect(center - 310 + trackOffset, this.maxheight*0.5f - 100, 50, 200), this.trackSliderPos, 0, this.trackSliderMaxPos);
			}
			else {
				this.trackSliderPos = GUI.VerticalSlider(new Rect(center - 310 + trackOffset, this.maxheight*0.5f - 100, 50, 200), this.trackSliderPos, 0, this.trackSliderMaxPos, "VerticalSlider", GUIStyle.none);
			}
			if (GUISettingss.navRef == 5) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUI.skin = this.skintop;
			GUISettingss.selectedTerrain = GUI.SelectionGrid(new Rect(center - 10 + trackOffset, this.maxheight*0.5f - 100, 120, 60), GUISettingss.selectedTerrain, new String[] {
				LanguageManager.GetText("Spring")
			}, 1);
			GUI.skin = this.skinmiddle;
			GUISettingss.selectedTerrain = 1 + GUI.SelectionGrid(new Rect(center - 10 + trackOffset, this.maxheight*0.5f - 40, 120, 120), GUISettingss.selectedTerrain - 1, new String[] {
				LanguageManager.GetText("Summer"),
				LanguageManager.GetText("Fall")
			}, 1);
			GUI.skin = this.skinbottom;
			GUISettingss.selectedTerrain = 3 + GUI.SelectionGrid(new Rect(center - 10 + trackOffset, this.maxheight*0.5f + 80, 120, 60), GUISettingss.selectedTerrain - 3, new String[] {
				LanguageManager.GetText("Winter")
			}, 1);
			GUI.skin = this.skinrest;
			if (GUISettingss.navRef == 7) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUI.Label(new Rect(center + 480, this.maxheight*0.5f - 135, 200, 30), LanguageManager.GetText("Sounds"));
			// Top value 1 and bottom value 0 put the maximum at the top, matching up raising the
			// volume in Update.
			GUISettingss.volumeFX = GUI.VerticalSlider(new Rect(center + 480, this.maxheight*0.5f - 100, 50, 220), GUISettingss.volumeFX, 1.0f, 0.0f);
			if (GUISettingss.navRef == 8) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUI.Label(new Rect(center + 580, this.maxheight*0.5f - 135, 200, 30), LanguageManager.GetText("Music"));
			GUISettingss.volumeBG = GUI.VerticalSlider(new Rect(center + 580, this.maxheight*0.5f - 100, 50, 220), GUISettingss.volumeBG, 0.5f, 0.0f);
			if ((GUISettingss.navRef == 9)&&(this.optRef == 0)) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUISettingss.showInstructions = GUI.Toggle(new Rect(center + 720, this.maxheight*0.5f - 100, 200, 60), GUISettingss.showInstructions, LanguageManager.GetText("Show Instructions"));
			if ((GUISettingss.navRef == 9)&&(this.optRef == 1)) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUISettingss.classicControl = GUI.Toggle(new Rect(center + 720, this.maxheight*0.5f - 20, 200, 60), GUISettingss.classicControl, LanguageManager.GetText("Classic Controller"));
			if ((GUISettingss.navRef == 9)&&(this.optRef == 2)) {
				GUI.enabled = true;
			}
			else {
				GUI.enabled = false;
			}
			GUISettingss.fasterRender = GUI.Toggle(new Rect(center + 720, this.maxheight*0.5f + 60, 200, 60), GUISettingss.fasterRender, LanguageManager.GetText("Faster Render"));
			// Both render flags are kept equal in the PS3 layout, where only the faster render
			// toggle is shown.
			GUISettingss.fastRender = GUISettingss.fasterRender;
			GUI.enabled = true;
		}
		else {
			GUI.skin = this.skinrest;
			// Each click cycles one rider attribute with the same wrap limits as the PS3 A button.
			if (GUI.Button(new Rect(center - 860, groupHeight*0.5f - 120, 140, 60), LanguageManager.GetText("Rider"))) {
				GUISettingss.pilot++;
				if (GUISettingss.pilot >= this.selPilot.Length) {
					GUISettingss.pilot = 0;
				}
			}
			if (GUI.Button(new Rect(center - 860, groupHeight*0.5f - 40, 140, 60), LanguageManager.GetText("Outfit"))) {
				GUISettingss.riderStyle++;
				if (GUISettingss.riderStyle > 3) {
					GUISettingss.riderStyle = 0;
				}
			}
			if (GUI.Button(new Rect(center - 860, groupHeight*0.5f + 40, 140, 60), LanguageManager.GetText("Bike"))) {
				GUISettingss.bike++;
				if (GUISettingss.bike > 1) {
					GUISettingss.bike = 0;
				}
			}
			if (GUI.Button(new Rect(center - 860, groupHeight*0.5f + 120, 140, 60), LanguageManager.GetText("Color"))) {
				GUISettingss.bikeStyle++;
				if (GUISettingss.bikeStyle > 4) {
					GUISettingss.bikeStyle = 0;
				}
			}
			GUI.skin = null;
			GUI.DrawTexture(new Rect(center - 700, groupHeight*0.5f - 180, 400, 400), this.rendTexture, ScaleMode.StretchToFill, false, 0);
			GUI.skin = this.skinleft;
			GUISettingss.trackType = GUI.SelectionGrid(new Rect(center - 240, groupHeight*0.5f - 140, 100, 60), GUISettingss.trackType, new String[] {
				LanguageManager.GetText("Original")
			}, 1);
			GUI.skin = this.skincenter;
			// Online can be picked only after the online list has loaded; enabled is restored
			// straight after the cell.
			GUI.enabled = this.isOnlineListLoaded;
			GUISettingss.trackType = 1 + GUI.SelectionGrid(new Rect(center - 140, groupHeight*0.5f - 140, 100, 60), GUISettingss.trackType - 1, new String[] {
				LanguageManager.GetText("Online")
			}, 1);
			GUI.enabled = true;
			GUI.skin = this.skinright;
			// Custom can be picked only when at least one custom track exists.
			GUI.enabled = GUISettingss.customTrackList.Length > 0;
			GUISettingss.trackType = 2 + GUI.SelectionGrid(new Rect(center - 40, groupHeight*0.5f - 140, 100, 60), GUISettingss.trackType - 2, new String[] {
				LanguageManager.GetText("Custom")
			}, 1);
			GUI.enabled = true;
			GUI.skin = this.skinrest;
			GUI.Label(new Rect(center - 240, groupHeight*0.5f - 70, 180, 30), this.trackName2);
			GUI.Label(new Rect(center - 50, groupHeight*0.5f - 70, 110, 30), this.trackAuthor);
			if (!(this.rating <= 0) && GUISettingss.trackType == Track.ONLINE_TYPE) {
				GUI.skin = this.emptySkin;
				GUI.Label(new Rect(center - 128, groupHeight*0.5f - 24, 16, 16), this.stars[0]);
				GUI.Label(new Rect(center - 112, groupHeight*0.5f - 24, 16, 16), this.stars[1]);
				GUI.Label(new Rect(center - 96, groupHeight*0.5f - 24, 16, 16), this.stars[2]);
				GUI.Label(new Rect(center - 80, groupHeight*0.5f - 24, 16, 16), this.stars[3]);
				GUI.Label(new Rect(center - 64, groupHeight*0.5f - 24, 16, 16), this.stars[4]);
			}
			GUI.skin = null;
			// Clicking the preview starts the game, but only once the preview for the current
			// selection has loaded.
			if (GUI.Button(new Rect(center - 190, groupHeight*0.5f - 5, 200, 150), this.trackImage)) {
				if (this.isImageLoaded) {
					GUINavegation.gotoGame = true;
				}
			}
			GUI.skin = this.skinImage;
			GUI.Button(new Rect(center - 190, groupHeight*0.5f - 5, 200, 150), String.Empty);
			GUI.skin = this.skinArrowLeft;
			// The left arrow is ignored while a preview is loading. It sets isButtonPressed so
			// Update does not also reload from the slider change; at index 0 it clamps and clears
			// the flag at once.
			if (GUI.Button(new Rect(center - 250, groupHeight*0.5f - 5, 50, 150), String.Empty)) {
				if (this.isImageLoaded) {
					GUISettingss.listIndex--;
					this.isButtonPressed = true;
					if (GUISettingss.listIndex >= 0) {
						this.trackSliderPos = (float)GUISettingss.listIndex;
						this.StartCoroutine_Auto(this.UpdateTrackImage());
						if (!this.isDownloadingRating) {
							if (GUISettingss.trackType == Track.ONLINE_TYPE) {
								this.StartCoroutine_Auto(this.GetRating());
							}
						}
					}
					else {
						GUISettingss.listIndex = 0; this.isButtonPressed = false;
					}
				}
			}
			GUI.skin = this.skinArrowRight;
			if (GUI.Button(new Rect(center + 20, groupHeight*0.5f - 5, 50, 150), String.Empty)) {
				if (this.isImageLoaded) {
					GUISettingss.listIndex++;
					this.isButtonPressed = true;
					// The right arrow accepts the step only while inside the current list; at the
					// end it clamps to the last index and syncs the slider without a reload.
					if (((GUISettingss.trackType == Track.ORIGINAL_TYPE) && (GUISettingss.listIndex < GUISettingss.trackList.Length)) || ((GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.listIndex < GUISettingss.onlineTrackList.Length) || (GUISettingss.trackType == Track.CUSTOM_TYPE && GUISettingss.listIndex < GUISettingss.customTrackList.Length))) {
						this.trackSliderPos = (float)GUISettingss.listIndex;
						this.prevTrackSliderPos = this.trackSliderPos;
						this.StartCoroutine_Auto(this.UpdateTrackImage());
						if (!this.isDownloadingRating) {
							if (GUISettingss.trackType == Track.ONLINE_TYPE) {
								this.StartCoroutine_Auto(this.GetRating());
							}
						}
					}
					else {
						if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
							GUISettingss.listIndex = GUISettingss.trackList.Length - 1;
						}
						else {
							if (GUISettingss.trackType == Track.ONLINE_TYPE) {
								GUISettingss.listIndex = GUISettingss.onlineTrackList.Length - 1;
							}
							else {
								GUISettingss.listIndex = GUISettingss.customTrackList.Length - 1;
							}
						}
						this.trackSliderPos = (float)GUISettingss.listIndex;
						this.prevTrackSliderPos = this.trackSliderPos; this.isButtonPressed = false;
					}
				}
			}
			GUI.skin = this.skinrest;
			if (!(this.trackSliderPos <= this.trackSliderMaxPos)) {
				this.trackSliderPos = this.trackSliderMaxPos;
			}
			// The horizontal slider runs from 0 to the last index; Update turns its settled value
			// into listIndex.
			this.trackSliderPos = GUI.HorizontalSlider(new Rect(center - 260, groupHeight*0.5f + 160, 340, 60), this.trackSliderPos, 0, this.trackSliderMaxPos);
			GUI.skin = this.skinrest;
			GUI.Label(new Rect(center + 160, groupHeight*0.5f - 130, 200, 30), LanguageManager.GetText("Landscape"));
			GUI.skin = this.skintop;
			GUISettingss.selectedTerrain = GUI.SelectionGrid(new Rect(center + 160, groupHeight*0.5f - 100, 120, 60), GUISettingss.selectedTerrain, new String[] {
				LanguageManager.GetText("Spring")
			}, 1);
			GUI.skin = this.skinmiddle;
			GUISettingss.selectedTerrain = 1 + GUI.SelectionGrid(new Rect(center + 160, groupHeight*0.5f - 40, 120, 120), GUISettingss.selectedTerrain - 1, new String[] {
				LanguageManager.GetText("Summer"),
				LanguageManager.GetText("Fall")
			}, 1);
			GUI.skin = this.skinbottom;
			GUISettingss.selectedTerrain = 3 + GUI.SelectionGrid(new Rect(center + 160, groupHeight*0.5f + 80, 120, 60), GUISettingss.selectedTerrain - 3, new String[] {
				LanguageManager.GetText("Winter")
			}, 1);
			GUI.skin = this.skinrest;
			GUI.Label(new Rect(center + 400, groupHeight*0.5f - 140, 200, 30), LanguageManager.GetText("Sounds Volume"));
			GUISettingss.volumeFX = GUI.HorizontalSlider(new Rect(center + 400, groupHeight*0.5f - 110, 200, 60), GUISettingss.volumeFX, 0.0f, 1.0f);
			GUI.Label(new Rect(center + 400, groupHeight*0.5f - 60, 200, 30), LanguageManager.GetText("Music Volume"));
			GUISettingss.volumeBG = GUI.HorizontalSlider(new Rect(center + 400, groupHeight*0.5f - 30, 200, 60), GUISettingss.volumeBG, 0.0f, 0.5f);
			GUISettingss.fastRender = GUI.Toggle(new Rect(center + 400, groupHeight*0.5f + 40, 250, 60), GUISettingss.fastRender, LanguageManager.GetText("Faster Render"));
			GUISettingss.showInstructions = GUI.Toggle(new Rect(center + 400, groupHeight*0.5f + 120, 250, 60), GUISettingss.showInstructions, LanguageManager.GetText("Show Instructions"));
			GUISettingss.showControls = GUI.Toggle(new Rect(center + 700, groupHeight*0.5f - 140, 300, 60), GUISettingss.showControls, LanguageManager.GetText("Show Controls"));
			GUISettingss.horizControls = GUI.Toggle(new Rect(center + 700, groupHeight*0.5f - 70, 300, 60), GUISettingss.horizControls, LanguageManager.GetText("Horizontal Controls"));
			GUISettingss.invertControls = GUI.Toggle(new Rect(center + 700, groupHeight*0.5f - 0, 300, 60), GUISettingss.invertControls, LanguageManager.GetText("Inverted Controls"));
			// While accelerometer control is on, the analog touch toggle is greyed out and cannot
			// be changed.
			if (GUISettingss.accelControl) {
				GUI.enabled = false;
			}
			else {
				GUI.enabled = true;
			}
			GUISettingss.analogControl = GUI.Toggle(new Rect(center + 700, groupHeight*0.5f + 70, 450, 60), GUISettingss.analogControl, LanguageManager.GetText("Analog Touch Rider Control"));
			GUI.enabled = true;
			GUISettingss.accelControl = GUI.Toggle(new Rect(center + 700, groupHeight*0.5f + 140, 450, 60), GUISettingss.accelControl, LanguageManager.GetText("Accelerometer Rider Control"));
		}
		GUI.EndGroup();
		// The header shows the page title between two arrows. The left arrow is disabled on page 0
		// and the right one on page 2, so mouse clicks keep settingsGroup within 0 to 2.
		if (this.settingsGroup == 0) {
			GUI.skin = this.arrowLeft;
			GUI.enabled = false;
			GUI.Button(new Rect(this.maxwidth / 2 - 180, 100, 60, 60), String.Empty);
			GUI.enabled = true;
			GUI.Label(new Rect(this.maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("Rider and Bike"), this.CustomText);
			GUI.skin = this.arrowRight;
			if (GUI.Button(new Rect(this.maxwidth / 2 + 120, 100, 60, 60), String.Empty)) {
				this.settingsGroup = this.settingsGroup + 1;
			}
		}
		if (this.settingsGroup == 1) {
			GUI.skin = this.arrowLeft;
			if (GUI.Button(new Rect(this.maxwidth / 2 - 180, 100, 60, 60), String.Empty)) {
				this.settingsGroup = this.settingsGroup - 1;
			}
			GUI.Label(new Rect(this.maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("Track"), this.CustomText);
			GUI.skin = this.arrowRight;
			if (GUI.Button(new Rect(this.maxwidth / 2 + 120, 100, 60, 60), String.Empty)) {
				this.settingsGroup = this.settingsGroup + 1;
			}
		}
		if (this.settingsGroup == 2) {
			GUI.skin = this.arrowLeft;
			if (GUI.Button(new Rect(this.maxwidth / 2 - 180, 100, 60, 60), String.Empty)) {
				this.settingsGroup = this.settingsGroup - 1;
			}
			GUI.Label(new Rect(this.maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("Options"), this.CustomText);
			GUI.skin = this.arrowRight;
			GUI.enabled = false;
			GUI.Button(new Rect(this.maxwidth / 2 + 120, 100, 60, 60), String.Empty);
			GUI.enabled = true;
		}
		// The flag row is always shown on non-PS3 layouts, but on PS3 only while focus is -2.
		if ((GUISettingss.PS3 && GUISettingss.navRef == -2)||!GUISettingss.PS3) {
			GUI.skin = this.skinFlags[0];
			// Twelve one-cell grids chained with the same offset trick as the rider buttons, so
			// clicking flag k sets defaultLanguage to k.
			GUISettingss.defaultLanguage = GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 360, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage, new string[] {""}, 1);
			GUI.skin = this.skinFlags[1];
			GUISettingss.defaultLanguage = 1 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 300, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 1, new string[] {""}, 1);
			GUI.skin = this.skinFlags[2];
			GUISettingss.defaultLanguage = 2 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 240, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 2, new string[] {""}, 1);
			GUI.skin = this.skinFlags[3];
			GUISettingss.defaultLanguage = 3 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 180, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 3, new string[] {""}, 1);
			GUI.skin = this.skinFlags[4];
			GUISettingss.defaultLanguage = 4 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 120, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 4, new string[] {""}, 1);
			GUI.skin = this.skinFlags[5];
			GUISettingss.defaultLanguage = 5 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 60, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 5, new string[] {""}, 1);
			GUI.skin = this.skinFlags[6];
			GUISettingss.defaultLanguage = 6 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 - 0, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 6, new string[] {""}, 1);
			GUI.skin = this.skinFlags[7];
			GUISettingss.defaultLanguage = 7 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 + 60, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 7, new string[] {""}, 1);
			GUI.skin = this.skinFlags[8];
			GUISettingss.defaultLanguage = 8 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 + 120, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 8, new string[] {""}, 1);
			GUI.skin = this.skinFlags[9];
			GUISettingss.defaultLanguage = 9 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 + 180, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 9, new string[] {""}, 1);
			GUI.skin = this.skinFlags[10];
			GUISettingss.defaultLanguage = 10 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 + 240, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 10, new string[] {""}, 1);
			GUI.skin = this.skinFlags[11];
			GUISettingss.defaultLanguage = 11 + GUI.SelectionGrid(new Rect(this.maxwidth / 2 + 300, this.maxheight - 60, 60, 60), GUISettingss.defaultLanguage - 11, new string[] {""}, 1);
			// A new language is loaded only on the pass where the index changes; prevLang then
			// records it.
			if (GUISettingss.defaultLanguage != this.prevLang) {
				this.StartCoroutine_Auto(LanguageManager.LoadLanguage(GUISettingss.defaultLanguage));
			}
			this.prevLang = GUISettingss.defaultLanguage;
		}
	}

	/// <summary>
	/// Called once from Start. It takes the detailed online list from TrackRepository, marks lists
	/// as loaded, maps trackName to an index and starts the first preview and rating loads.
	/// </summary>
	public virtual void LoadTrackList()
	{
		this.longOnlineTrackList = TrackRepository.Instance.LongTrackList;
		if (GUISettingss.onlineTrackList.Length > 0) {
			this.isOnlineListLoaded = true;
		}
		// Setting this releases any GetRating call waiting on the lists.
		this.isAllLoaded = true;
		// The index must be resolved before UpdateTrackImage runs, which reads listIndex.
		this.GetIndexFromName();
		this.StartCoroutine_Auto(this.UpdateTrackImage());
		if (!this.isDownloadingRating) {
			if (GUISettingss.trackType == Track.ONLINE_TYPE) {
				this.StartCoroutine_Auto(this.GetRating());
			}
		}
	}

	/// <summary>
	/// Forces a fresh download of the current track without checking the local copy first. On
	/// failure it falls back to a local copy, and failing that to the first original track.
	/// </summary>
	public virtual IEnumerator RedownloadTrack()
	{
		UnityEngine.Object.Destroy(this.trackImage);
		this.trackImage = (Texture2D)UnityEngine.Object.Instantiate(this.loadingImage);
		GUISettingss.isOnlineTrackLoaded = false;
		string innerTName = GUISettingss.trackName.Replace(" ", "_");
		// Refreshes the shown label from trackName before the download starts.
		this.FixTrackName();
		this.StartCoroutine_Auto(TrackDownloader.GetInstance().DownloadTrack(innerTName));
		// Waits frame by frame for the download. Any mouse click cancels the wait by marking the
		// download as failed.
		while (!TrackDownloader.GetInstance().isTrackLoaded) {
			if (TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0)) {
				TrackDownloader.GetInstance().errorLoading = true;
				break;
			}
			yield return null;
		}
		if (!GUISettingss.isOnlineTrackLoaded) {
			if (!TrackDownloader.GetInstance().errorLoading) {
				// On success the downloaded data is parsed, saved locally, and any completion
				// record for the track is removed, so it no longer shows the completed mark.
				this.track = new Track(innerTName, TrackDownloader.GetInstance().trackData);
				if (this.track.LoadOnlineTrack()) {
					UnityEngine.Object.Destroy(this.trackImage);
					this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
					this.trackImage.LoadImage(this.track.imageData);
					this.isImageLoaded = true;
	
					GUISettingss.isOnlineTrackLoaded = true;
					this.track.trackName = innerTName;
					this.track.SaveOnlineTrack();
					this.ResetCompletedTrack();
				}
			}
			else {
				
				// On failure a local copy is tried under the same name and type.
				if (this.track == null) {
					this.track = new Track(innerTName, GUISettingss.trackType);
				}
				else {
					this.track.trackName = innerTName;
					this.track.trackType = GUISettingss.trackType;
				}
				if (this.track.LoadOfflineTrack()) {
					this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
					UnityEngine.Object.Destroy(this.trackImage);
					this.trackImage = new UnityEngine.Texture2D(200, 150, UnityEngine.TextureFormat.ARGB32, false);
					this.trackImage.LoadImage(this.track.imageData);
					this.isImageLoaded = true;
					GUISettingss.isOnlineTrackLoaded = true;
				}
				else {	
					// With no local copy either, the selection falls back to the first original
					// track.
					GUISettingss.listIndex = 0;
					GUISettingss.trackType = Track.ORIGINAL_TYPE;
					GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
					innerTName = GUISettingss.trackName.Replace(" ", "_");
					if (this.track == null) {
						this.track = new Track(innerTName, Track.ORIGINAL_TYPE);
					}
					else {
						this.track.trackName = innerTName;
						this.track.trackType = Track.ORIGINAL_TYPE;
					}
					if (this.track.LoadTrack()) {
						UnityEngine.Object.Destroy(this.trackImage);
						this.trackImage = new UnityEngine.Texture2D(200, 150, UnityEngine.TextureFormat.ARGB32, false);
						this.trackImage.LoadImage(this.track.imageData);
						this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
						this.isImageLoaded = true;
						GUISettingss.isOnlineTrackLoaded = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Called while dragging the online list with the mouse held. It shows only a locally cached
	/// preview and never downloads; with no local copy it shows the loading placeholder.
	/// </summary>
	public virtual void UpdateTempTrackImage()
	{
		string fileName = String.Empty;
		if (this.longOnlineTrackList != null && this.longOnlineTrackList.Length > GUISettingss.listIndex) {
			string[] parts = this.longOnlineTrackList[GUISettingss.listIndex].Split(new char[] {
						'|'
				});
			// Field 1 of the detailed list entry is the author; Trim removes spaces around it.
			this.trackAuthor = LanguageManager.GetText("by:") + " " + parts[1].Trim();
		}
		if (GUISettingss.onlineTrackList != null && GUISettingss.onlineTrackList.Length > GUISettingss.listIndex) {
			GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
		}
		this.FixTrackName();
		fileName = GUISettingss.trackName.Replace(" ", "_");
		this.track = new Track(fileName, GUISettingss.trackType);
		if (this.track.LoadOfflineTrack()) {
			UnityEngine.Object.Destroy(this.trackImage);
			this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
			this.trackImage.LoadImage(this.track.imageData);
			if (this.IsTrackCompleted()) {
				// Texture pixel rows count from the bottom, so the 20x20 block starting at (179,
				// 129) covers x 179 to 198 and y 129 to 148 of the 200x150 preview, its upper
				// right corner.
				this.trackImage.SetPixels(179, 129, 20, 20, this.checkedImage.GetPixels());
				this.trackImage.Apply();
			}
			this.isImageLoaded = true;
			GUISettingss.isOnlineTrackLoaded = true;
			GUISettingss.selectedTerrain = this.track.terrainIndex;
		}
		else {
			UnityEngine.Object.Destroy(this.trackImage);
			this.trackImage = (Texture2D)UnityEngine.Object.Instantiate(this.loadingImage);
		}
	}

	/// <summary>
	/// Coroutine that loads the preview, author and terrain for the entry at listIndex in the list
	/// chosen by trackType. For online tracks it may download and wait over several frames.
	/// </summary>
	public virtual IEnumerator UpdateTrackImage()
	{
		string fileName = String.Empty;
		// Hides the stars until GetRating supplies a rating for the new selection.
		this.rating = -1;
		if (GUISettingss.trackType == Track.ONLINE_TYPE) {
			if (this.longOnlineTrackList != null && this.longOnlineTrackList.Length > GUISettingss.listIndex) {
				string[] parts = this.longOnlineTrackList[GUISettingss.listIndex].Split(new char[] {
							'|'
					});
				this.trackAuthor = LanguageManager.GetText("by:") + " " + parts[1].Trim();
			}
			if (GUISettingss.onlineTrackList != null && GUISettingss.onlineTrackList.Length > GUISettingss.listIndex) {
				GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
			}
			// An index outside the online list is reset to 0; an empty list ends the coroutine
			// with nothing loaded.
			if (GUISettingss.listIndex >= GUISettingss.onlineTrackList.Length || GUISettingss.listIndex < 0) {
				if (GUISettingss.onlineTrackList.Length > 0) {
					GUISettingss.listIndex = 0;
				}
				else {
					yield break;
				}
			}
			fileName = GUISettingss.trackName.Replace(" ", "_");
			this.FixTrackName();
			if (this.track == null) {
				this.track = new Track(fileName, GUISettingss.trackType);
			}
			else {
				this.track.trackName = fileName;
				this.track.trackType = GUISettingss.trackType;
			}
			// A local copy is used only if its author matches the author in the online listing;
			// otherwise the track is downloaded again.
			if (this.track.LoadOfflineTrack() && this.trackAuthor.Equals(LanguageManager.GetText("by:") + " " + this.track.author)) {
				UnityEngine.Object.Destroy(this.trackImage);
				this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
				this.trackImage.LoadImage(this.track.imageData);
				if (this.IsTrackCompleted()) {
					this.trackImage.SetPixels(179, 129, 20, 20, this.checkedImage.GetPixels());
					this.trackImage.Apply();
				}
				this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
				this.isImageLoaded = true;
				GUISettingss.isOnlineTrackLoaded = true;
				GUISettingss.selectedTerrain = this.track.terrainIndex;
			}
			else {
				UnityEngine.Object.Destroy(this.trackImage);
				this.trackImage = (Texture2D)UnityEngine.Object.Instantiate(this.loadingImage);
				GUISettingss.isOnlineTrackLoaded = false;
				this.StartCoroutine_Auto(TrackDownloader.GetInstance().DownloadTrack(fileName));
				// Same wait as in RedownloadTrack: a mouse click or a download error ends it and
				// counts as failure.
				while (!TrackDownloader.GetInstance().isTrackLoaded) {
					if (TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0)) {
						TrackDownloader.GetInstance().errorLoading = true;
						break;
					}
					yield return null;
				}
				if (!GUISettingss.isOnlineTrackLoaded) {
					if (!TrackDownloader.GetInstance().errorLoading) {
						this.track = new Track(fileName, TrackDownloader.GetInstance().trackData);
						if (this.track.LoadOnlineTrack()) {
							UnityEngine.Object.Destroy(this.trackImage);
							this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
							this.trackImage.LoadImage(this.track.imageData);
							if (this.IsTrackCompleted()) {
								this.trackImage.SetPixels(179, 129, 20, 20, this.checkedImage.GetPixels());
								this.trackImage.Apply();
							}
							this.isImageLoaded = true;
							GUISettingss.isOnlineTrackLoaded = true;
							this.track.trackName = fileName;
							this.track.SaveOnlineTrack();
							this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
							GUISettingss.selectedTerrain = this.track.terrainIndex;
						}
					}
					else {
						// A failure at index 0 falls back to the first original track and switches
						// the type. A failure elsewhere shows noImage, and isImageLoaded stays
						// false.
						if (GUISettingss.listIndex == 0) {
							GUISettingss.trackType = Track.ORIGINAL_TYPE;
							GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
							this.trackName2 = string.Copy(GUISettingss.trackName);
							fileName = GUISettingss.trackName.Replace(" ", "_");
							if (this.track == null) {
								this.track = new Track(fileName, Track.ORIGINAL_TYPE);
							}
							else {
								this.track.trackName = fileName;
								this.track.trackType = Track.ORIGINAL_TYPE;
							}
							if (this.track.LoadTrack()) {
								UnityEngine.Object.Destroy(this.trackImage);
								this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
								this.trackImage.LoadImage(this.track.imageData);
								if (this.IsTrackCompleted()) {
									this.trackImage.SetPixels(179, 129, 20, 20, this.checkedImage.GetPixels());
									this.trackImage.Apply();
								}
								this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
								this.isImageLoaded = true;
								GUISettingss.isOnlineTrackLoaded = true;
								GUISettingss.selectedTerrain = this.track.terrainIndex;
							}
						}
						else {
							UnityEngine.Object.Destroy(this.trackImage);
							this.trackImage = (Texture2D)UnityEngine.Object.Instantiate(this.noImage);
						}
					}
				}
			}
		}
		else {
			if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
				// Out-of-range indices reset to 0, and an empty original list ends the coroutine.
				if (GUISettingss.listIndex >= GUISettingss.trackList.Length || GUISettingss.listIndex < 0) {
					if (GUISettingss.trackList.Length > 0) {
						GUISettingss.listIndex = 0;
					}
					else {
						yield break;
					}
				}
				GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
				fileName = GUISettingss.trackName.Replace(" ", "_");
				this.trackName2 = string.Copy(GUISettingss.trackName);
				if (this.track == null) {
					this.track = new Track(fileName, GUISettingss.trackType);
				}
				else {
					this.track.trackName = fileName;
					this.track.trackType = GUISettingss.trackType;
				}
				// The old texture is destroyed before the load. If LoadTrack fails, a blank
				// 200x150 texture stays and isImageLoaded keeps its old value.
				UnityEngine.Object.Destroy(this.trackImage);
				this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
				if (this.track.LoadTrack()) {
					this.trackImage.LoadImage(this.track.imageData);
					if (this.IsTrackCompleted()) {
						this.trackImage.SetPixels(179, 129, 20, 20, this.checkedImage.GetPixels());
						this.trackImage.Apply();
					}
					GUISettingss.selectedTerrain = this.track.terrainIndex;
					this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
					this.isImageLoaded = true;
					GUISettingss.isOnlineTrackLoaded = true;
					this.isButtonPressed = false;
				}
			}
			else {
				// Custom tracks follow the same steps as original ones, but read with
				// LoadCustomTrack.
				if (GUISettingss.listIndex >= GUISettingss.customTrackList.Length || GUISettingss.listIndex < 0) {
					if (GUISettingss.customTrackList.Length > 0) {
						GUISettingss.listIndex = 0;
					}
					else {
						yield break;
					}
				}
				GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
				fileName = GUISettingss.trackName.Replace(" ", "_");
				this.trackName2 = string.Copy(GUISettingss.trackName);
				if (this.track == null) {
					this.track = new Track(fileName, GUISettingss.trackType);
				}
				else {
					this.track.trackName = fileName;
					this.track.trackType = GUISettingss.trackType;
				}
				UnityEngine.Object.Destroy(this.trackImage);
				this.trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
				if (this.track.LoadCustomTrack()) {
					this.trackImage.LoadImage(this.track.imageData);
					if (this.IsTrackCompleted()) {
						this.trackImage.SetPixels(179, 129, 20, 20, this.checkedImage.GetPixels());
						this.trackImage.Apply();
					}
					GUISettingss.selectedTerrain = this.track.terrainIndex;
					this.trackAuthor = LanguageManager.GetText("by:") + " " + this.track.author;
					this.isImageLoaded = true;
					GUISettingss.isOnlineTrackLoaded = true;
					this.isButtonPressed = false;
				}
			}
		}
	}

	/// <summary>
	/// Updates only the shown name for listIndex, with no file or network work. The held D-pad
	/// scroll uses it to step quickly.
	/// </summary>
	public virtual void UpdateTrackName()
	{
		if (GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.onlineTrackList != null) {
			if (GUISettingss.onlineTrackList.Length > GUISettingss.listIndex) {
				this.trackName2 = GUISettingss.onlineTrackList[GUISettingss.listIndex];
			}
		}
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
			if (GUISettingss.trackList.Length > GUISettingss.listIndex) {
				this.trackName2 = GUISettingss.trackList[GUISettingss.listIndex];
			}
		}
		if (GUISettingss.trackType == Track.CUSTOM_TYPE && GUISettingss.customTrackList != null) {
			if (GUISettingss.customTrackList.Length > GUISettingss.listIndex) {
				this.trackName2 = GUISettingss.customTrackList[GUISettingss.listIndex];
			}
		}
	}

	/// <summary>
	/// Linear scan: true when any entry's part before the first '|' equals trackName. For example,
	/// a hypothetical entry "Hill|42" matches the track "Hill".
	/// </summary>
	public virtual bool IsTrackCompleted()
	{
		this.pair = String.Empty;
		this.i = 0;
		while (this.i < GUISettingss.trackTimeList.length) {
			this.pair = (GUISettingss.trackTimeList[this.i] as string).Split(new char[] {
					'|'
				})[0];
			if (this.pair.Equals(GUISettingss.trackName)) {
				return true;
			}
			this.i++;
		}
		return false;
	}

	/// <summary>
	/// Removes only the first entry whose name part equals trackName; later duplicates stay.
	/// </summary>
	public virtual void ResetCompletedTrack()
	{
		this.pair = String.Empty;
		this.i = 0;
		while (this.i < GUISettingss.trackTimeList.length) {
			this.pair = (GUISettingss.trackTimeList[this.i] as string).Split(new char[] {
					'|'
				})[0];
			if (this.pair.Equals(GUISettingss.trackName)) {
				GUISettingss.trackTimeList.RemoveAt(this.i);
				break;
			}
			this.i++;
		}
	}

	/// <summary>
	/// Finds the first entry equal to trackName in the list for the current type and sets listIndex
	/// and both slider positions to it. With no match the index is 0; a null list would throw.
	/// </summary>
	public virtual void GetIndexFromName()
	{
		string[] searchList = null;
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
			searchList = GUISettingss.trackList;
		}
		else {
			if (GUISettingss.trackType == Track.ONLINE_TYPE) {
				searchList = GUISettingss.onlineTrackList;
			}
			else {
				searchList = GUISettingss.customTrackList;
			}
		}
		GUISettingss.listIndex = 0;
		for (int i = 0; i < searchList.Length; i++) {
			if (searchList[i].Equals(GUISettingss.trackName)) {
				GUISettingss.listIndex = i;
				break;
			}
		}
		this.isTrackFound = true;
		this.trackSliderPos = (float)GUISettingss.listIndex;
		this.prevTrackSliderPos = this.trackSliderPos;
	}

	/// <summary>
	/// Fills the five star slots from rating. Star i is full above i - 0.25, half above i - 0.75
	/// and empty otherwise. Example: 3.6 gives three full stars, a half fourth star (3.6 is above
	/// 3.25 but not 3.75) and an empty fifth star; -1 gives five empty stars.
	/// </summary>
	public virtual void RatingToStars()
	{
		i = 1;
		while(i<6){
			if(!(rating<=(i-0.25f))){
				stars[i-1] = fullstar;	
			}else{
				if(!(rating<=(i-0.75f))){
					stars[i-1] = halfstar;
				}else{
					stars[i-1] = emptystar;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Requests the rating for the online track at listIndex. For online type it waits for the
	/// lists to load plus one second, then sends the underscored name and a hash of it.
	/// </summary>
	public virtual IEnumerator GetRating() {
		isDownloadingRating = true;
		if (GUISettingss.trackType == Track.ONLINE_TYPE) {
			while (!isAllLoaded) yield return null;
			yield return new WaitForSeconds(1);
		}
	    trackRanking = onlineTrackList[listIndex].Replace(" ", "_");
		// The hash is Md5.Md5Sum of the underscored track name with a fixed suffix appended, and
		// it is sent alongside the name.
		hash = Md5.Md5Sum(trackRanking + "RATING_SALT_PLACEHOLDER");
		getrating = new WWW("http://ratings.example/Motorbike/GetRating.php?Track=" + trackRanking + "&Hash=" + hash);
		yield return getrating;
		// If the selection moved to another track while the request was running, the answer is
		// discarded and -1 hides the stars.
		if (trackRanking.Equals(onlineTrackList[listIndex].Replace(" ", "_"))) {
			if (getrating.error != null) {
				rating = -1;
			}
			else {
				// The response body is parsed as a float rating; a failed request gives -1.
				rating = UnityBuiltins.parseFloat(getrating.text);
			}
		}
		else {
			rating = -1;
		}
		RatingToStars();
		// Clearing both flags lets the next rating request start and releases the arrow lock for
		// online tracks.
		isDownloadingRating = false;
		isButtonPressed = false;
	}

	/// <summary>
	/// Copies trackName into the shown label and replaces its first character with that character's
	/// code minus 64 when this is positive. Example: "A - Jumps" becomes "1 - Jumps" and "C…"
	/// starts with "3"; a leading digit gives a negative value and stays unchanged. trackName needs
	/// at least one character.
	/// </summary>
	public virtual void FixTrackName()
	{
		trackName2 = string.Copy(trackName);
		firstChar = trackName2[0];
		char2Int = System.Convert.ToInt32(firstChar) - 64;
		if (char2Int > 0) {
			trackName2 = char2Int.ToString() + trackName2.Substring(1);
		}
	}
}
