/*
 * Draws a settings screen with Unity's immediate-mode GUI and holds, as public static fields, the
 * game-wide settings and selection state that other scripts read. Start resets per-screen flags
 * and calls LoadTrackList, which resolves the current track to an index and starts the first
 * preview load. Update turns slider, arrow-key, pad and mouse input into a list index or panel
 * change and starts the image, download and rating coroutines. OnGUI draws three side-by-side
 * panels that AnimateGroup slides horizontally. UpdateTrackImage, RedownloadTrack and
 * UpdateTempTrackImage all replace the one trackImage texture and share the flags isImageLoaded,
 * isOnlineTrackLoaded and isButtonPressed, which decide when the next load may start.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// The shared settings are static fields marked NonSerialized, so they keep their values across
/// scene loads for the life of the app but are neither saved by Unity nor shown in the Inspector;
/// the instance fields are skins, textures and per-screen state.
/// </summary>
[System.Serializable]
public class GUISettingssOriginal : MonoBehaviour
{
    [System.NonSerialized]
    public static bool isLineEdit = true;
    [System.NonSerialized]
    public static bool retrace;
    [System.NonSerialized]
    public static float maxCubeHeight = 1200;
    [System.NonSerialized]
    public static float maxLineHeight = 1200;
    [System.NonSerialized]
    public static float lineWidth = 100;
    [System.NonSerialized]
    public static float blockSize = 160;
    [System.NonSerialized]
    public static float deltaObjectPos = 20;
    [System.NonSerialized]
    public static float maxObstacleAngle = 30;
    [System.NonSerialized]
    public static float obstacleRotation = 22.5f;
    [System.NonSerialized]
    public static float gridSeparation = 50;
    [System.NonSerialized]
    public static bool lineEnded;
    [System.NonSerialized]
    public static bool isObjectInstanced;
    [System.NonSerialized]
    public static Rect objectsWindowRect;
    [System.NonSerialized]
    public static bool isSaving;
    [System.NonSerialized]
    public static bool isLoading;
    [System.NonSerialized]
    public static bool isHelping;
    [System.NonSerialized]
    public static bool isTakingImage;
    [System.NonSerialized]
    public static bool isLoadingFiles;
    [System.NonSerialized]
    public static UnityScript.Lang.Array selectedObjects;
    [System.NonSerialized]
    public static bool isTerrainLoaded;
    [System.NonSerialized]
    public static bool isGhostByke;
    [System.NonSerialized]
    public static int maximumTotalWeight = 110;
    [System.NonSerialized]
    public static int currentTotalWeight;

    [System.NonSerialized]
    public static bool classicControl;
    [System.NonSerialized]
    public static bool isPlayStarted;
    [System.NonSerialized]
    public static bool isCameraReady;
    [System.NonSerialized]
    public static bool canPlay;
    [System.NonSerialized]
    public static bool isPilotCrashed;
    [System.NonSerialized]
    public static bool isEndReached;

    [System.NonSerialized]
    public static float minCamPosZ = -600;
    [System.NonSerialized]
    public static float maxCamPosZ = -3000;
    [System.NonSerialized]
    public static float limCamPosX = 2250;
    [System.NonSerialized]
    public static float limCamPosY = 1300;
    [System.NonSerialized]
    public static float cameraSpeed = 400;

    [System.NonSerialized]
    public static float birdLimitX = 3000;
    [System.NonSerialized]
    public static float birdLimitY = 1400;
    [System.NonSerialized]
    public static float birdLimitZ = 1500;

    /// <summary>
    /// Name of the selected track, with spaces. UpdateTrackImage rewrites it from the current list
    /// entry and GetIndexFromName searches for it. Loaders replace spaces with underscores to get
    /// the Track name, so the default becomes 01_-_Basics_Bumps.
    /// </summary>
    [System.NonSerialized]
    public static string trackName = "01 - Basics_Bumps";
    [System.NonSerialized]
    public static int selectedTerrain;
    /// <summary>
    /// Which list is browsed. OnGUI's three one-cell grids yield 0, 1 or 2 in the order Original,
    /// Online, Custom, and the rest of the class compares it with Track's ORIGINAL_TYPE,
    /// ONLINE_TYPE and CUSTOM_TYPE.
    /// </summary>
    [System.NonSerialized]
    public static int trackType;
    /// <summary>
    /// The three name lists are all indexed by listIndex; trackType picks the active one.
    /// </summary>
    [System.NonSerialized]
    public static string[] trackList;
    [System.NonSerialized]
    public static string[] onlineTrackList;
    [System.NonSerialized]
    public static string[] customTrackList;
    /// <summary>
    /// Whole-number position in the active list. The arrow handlers clamp it to 0 through length
    /// minus 1, and Update sets it to the floor of trackSliderPos once the slider stops.
    /// </summary>
    [System.NonSerialized]
    public static int listIndex;
    [System.NonSerialized]
    public static Vector3 checkpoint;
    [System.NonSerialized]
    public static Quaternion checkpointR;
    [System.NonSerialized]
    public static UnityScript.Lang.Array checkpoints;
    [System.NonSerialized]
    public static Vector3[] currentTrackPoints;
    [System.NonSerialized]
    public static GameObject radioStation;
    /// <summary>
    /// Each entry is a string whose text before the first '|' is a track name; IsTrackCompleted
    /// treats a name found here as finished. Start creates the list only when it is null, so
    /// entries survive reopening this screen.
    /// </summary>
    [System.NonSerialized]
    public static UnityScript.Lang.Array trackTimeList;
    private string[] trackTypes = new string[] { "Original", "Online", "Custom" };
    /// <summary>
    /// trackType as of the end of the last Update; a difference means a type grid was clicked.
    /// </summary>
    private int previousTrackType;

    /// <summary>
    /// Cycled by the Rider button through 0 to selPilot.Length minus 1, so 0 to 3 with four
    /// entries.
    /// </summary>
    [System.NonSerialized]
    public static int pilot;
    private string[] selPilot = new string[] { "Jason", "Ryan", "Zoe", "Kate" };
    [System.NonSerialized]
    public static int bike;
    private string[] selBike = new string[] { "Trials", "Enduro" };

    /// <summary>
    /// Rider outfit, wrapped by the Outfit button from 3 back to 0.
    /// </summary>
    [System.NonSerialized]
    public static int riderStyle;
    /// <summary>
    /// Bike colour, wrapped by the Color button from 4 back to 0, giving five values.
    /// </summary>
    [System.NonSerialized]
    public static int bikeStyle;
    [System.NonSerialized]
    public static bool invertControls;
    [System.NonSerialized]
    public static bool analogControl;
    [System.NonSerialized]
    public static bool horizControls;
    /// <summary>
    /// While this is true, OnGUI greys out the analog toggle, so analogControl cannot be changed.
    /// </summary>
    [System.NonSerialized]
    public static bool accelControl; //accelerometer or gyroscope

    /// <summary>
    /// Index 0 through 11, picked by the twelve flag grids in OnGUI; a change starts
    /// LanguageManager.LoadLanguage with it.
    /// </summary>
    [System.NonSerialized]
    public static int defaultLanguage;
    [System.NonSerialized]
    public static string langsVersions;

    [System.NonSerialized]
    public static float volumeFX = 1;
    /// <summary>
    /// Its slider runs only from 0 to 0.5, so this default already sits at the top.
    /// </summary>
    [System.NonSerialized]
    public static float volumeBG = 0.5f;

    [System.NonSerialized]
    public static bool startNewGame = true;
    [System.NonSerialized]
    public static bool showInstructions = true;
    [System.NonSerialized]
    public static bool showControls = true;
    [System.NonSerialized]
    public static bool fastRender = true;

    public GUISkin skintop;
    public GUISkin skinmiddle;
    public GUISkin skinbottom;
    public GUISkin skinrest;

    public GUISkin skinleft;
    public GUISkin skincenter;
    public GUISkin skinright;

    public GUISkin skinImage;
    public GUISkin skinArrowLeft;
    public GUISkin skinArrowRight;

    public GUISkin emptySkin;

    public Texture2D noImage;
    public Texture2D loadingImage;
    public Texture2D checkedImage;

    /// <summary>
    /// Drawn stretched into a 400 by 400 square in the rider panel.
    /// </summary>
    public RenderTexture rendTexture;

    [System.NonSerialized]
    public static Vector2 trackScrollPos;

    /// <summary>
    /// One Track object is reused by most loaders, which only rename it and change its type.
    /// UpdateTempTrackImage and successful downloads replace it with a new instance.
    /// </summary>
    private Track track;
    /// <summary>
    /// Holds the localised "by:" followed by the author. UpdateTrackImage also compares it with a
    /// cached track's author to decide whether the cached copy can be used.
    /// </summary>
    private string trackAuthor = String.Empty;
    private string[] terrains = new string[] { "Spring", "Summer", "Fall", "Winter" };
    /// <summary>
    /// The single preview texture. Every replacement destroys the previous one first, because
    /// textures are engine objects that garbage collection does not free. loadingImage and noImage
    /// are copied with Instantiate, so a later Destroy hits the copy rather than the asset.
    /// </summary>
    private Texture2D trackImage;

    /// <summary>
    /// Float slider value that OnGUI writes; Update compares it with prevTrackSliderPos to tell a
    /// drag from rest.
    /// </summary>
    private float trackSliderPos;
    /// <summary>
    /// Recomputed in each Update as the active list length minus 1, or 0 when the online list is
    /// null.
    /// </summary>
    private float trackSliderMaxPos;
    private float prevTrackSliderPos;

    /// <summary>
    /// True once the current preview is shown. Update clears it as soon as the slider moves, which
    /// arms the reload on release and blocks the preview and arrow buttons in OnGUI.
    /// </summary>
    private bool isImageLoaded;
    /// <summary>
    /// Enables the Online grid; LoadTrackList sets it when onlineTrackList has entries.
    /// </summary>
    private bool isOnlineListLoaded;
    /// <summary>
    /// Indexed like onlineTrackList. Each entry holds '|'-separated fields, and the second field is
    /// the author.
    /// </summary>
    private string[] longOnlineTrackList;
    private bool isTrackFound;
    [System.NonSerialized]
    public static bool isOnReplay;

    [System.NonSerialized]
    public static bool isTrackOfNewVersion;

    /// <summary>
    /// -1 means no score, which hides the stars in OnGUI; GetRating stores the parsed server reply
    /// here.
    /// </summary>
    private float rating;
    private int i;
    private string pair;
    private string trackRanking;
    private string hash;
    private WWW getrating;
    /// <summary>
    /// Name shown under the track type buttons; FixTrackName may replace its first character with a
    /// number.
    /// </summary>
    private string trackName2 = String.Empty;
    private char firstChar;
    private int char2Int;

    /// <summary>
    /// Set by the on-screen arrow buttons. While it is true, Update neither reloads from the slider
    /// nor starts a mouse-up rating request. UpdateTrackImage clears it after an original or custom
    /// track loads, and GetRating clears it when it finishes.
    /// </summary>
    private bool isButtonPressed;
    /// <summary>
    /// GetRating waits for this flag before sending a request; LoadTrackList sets it.
    /// </summary>
    private bool isAllLoaded;
    [System.NonSerialized]
    public static bool firstTime;

    /////////////////////////////////
    // Settings Manager Script
    /////////////////////////////////

    private int totalCount;
    private int totalWeight;
    private int totalSta;
    private int totalDyn;
    /// <summary>
    /// Width of the virtual layout. Screens narrower than this, and all mobile screens, get the GUI
    /// scaled by Screen.width / widthLimit.
    /// </summary>
    [System.NonSerialized]
    public static int widthLimit = 1280;
    /// <summary>
    /// False while a download is awaited. Update then snaps the slider back to listIndex instead of
    /// loading again. After waiting, each loader checks this flag to see whether another load
    /// finished in the meantime.
    /// </summary>
    [System.NonSerialized]
    public static bool isOnlineTrackLoaded = true;
    [System.NonSerialized]
    public static UnityScript.Lang.Array ratedTracks = new UnityScript.Lang.Array();

    private int prevGroup;
    /// <summary>
    /// Visible panel: 0 is rider and bike, 1 is track, 2 is options. Panels sit 550 units apart, so
    /// the target offset is (settingsGroup - 1) * -550, which gives 550, 0 or -550.
    /// </summary>
    private int settingsGroup = 1;
    private int groupOffset;
    private int slidelimit;
    private bool touchmoved;
    /// <summary>
    /// Keeps a second GetRating from starting while one is running.
    /// </summary>
    public bool isDownloadingRating;

    /// <summary>
    /// Five star icons drawn left to right; RatingToStars fills each slot with one of the three
    /// star textures.
    /// </summary>
    public Texture2D[] stars;
    public Texture2D emptystar;
    public Texture2D halfstar;
    public Texture2D fullstar;
    /// <summary>
    /// One skin per language flag, indexed like defaultLanguage, so twelve entries are read.
    /// </summary>
    public GUISkin[] skinFlags;
    public GUISkin arrowLeft;
    public GUISkin arrowRight;
    public GUIStyle CustomText;

    private int prevLang;

    /// <summary>
    /// Layout size in GUI units: the real screen size, or 1280 wide and proportionally tall when
    /// scaling is active.
    /// </summary>
    private int maxwidth;
    private int maxheight;

    /// <summary>
    /// Set in Start on Android and iPhone players; forces the scaled layout even on wide screens.
    /// </summary>
    private bool isMobile;

    [System.NonSerialized]
    public static bool gamePad;
    [System.NonSerialized]
    public static bool PS3;
    [System.NonSerialized]
    public static int navRef;

    public void Start()
    {
        // Matching prevGroup keeps the first Update from starting AnimateGroup. The offset is set
        // directly instead, so settingsGroup 1 starts at offset 0 with the track panel centred.
        prevGroup = settingsGroup;
        groupOffset = (settingsGroup - 1) * -550;

        if (trackTimeList == null)
            trackTimeList = new UnityScript.Lang.Array();

        isOnReplay = false;

        isAllLoaded = false;

        // Blank 200 by 150 placeholder, so OnGUI has a texture to draw before UpdateTrackImage
        // runs.
        trackImage = new Texture2D(200, 150);
        Screen.showCursor = true;

        isImageLoaded = true;
        isOnlineListLoaded = false;
        longOnlineTrackList = null;

        // The slider starts at the index left by an earlier visit; GetIndexFromName may move both
        // of them afterwards.
        trackSliderPos = listIndex;
        previousTrackType = trackType;

        isDownloadingRating = false;
        firstTime = true;

        slidelimit = (int)(Screen.height - (0.5f * Screen.height * widthLimit / Screen.width + 260) * Screen.width / widthLimit);

        touchmoved = false;

        // Runs after the resets above. It sets isAllLoaded, resolves trackName to an index, syncs
        // prevTrackSliderPos so the first Update sees no drag, and starts the first preview load.
        LoadTrackList();

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            isMobile = true;

        // Recording the current language means OnGUI loads a language only after the player picks
        // a different flag.
        prevLang = GUISettingssOriginal.defaultLanguage;
    }

    public void Update()
    {
        // The slider's upper bound follows the active list; OnGUI clamps the slider to it before
        // drawing.
        if (trackType == Track.ORIGINAL_TYPE)
            trackSliderMaxPos = GUISettingssOriginal.trackList.Length - 1;
        else if (trackType == Track.ONLINE_TYPE)
            trackSliderMaxPos = GUISettingssOriginal.onlineTrackList == null ? 0 : GUISettingssOriginal.onlineTrackList.Length - 1;
        else
            trackSliderMaxPos = GUISettingssOriginal.customTrackList.Length - 1;

        // trackType changes only through the type grids, so a difference here means a new list was
        // picked and its first entry is loaded.
        if (trackType != previousTrackType)
        {
            GUISettingssOriginal.listIndex = 0;
            trackSliderPos = listIndex;
            StartCoroutine(UpdateTrackImage());
        }

        previousTrackType = trackType;

        // Reload after a drag ends: the slider is still this frame, yet isImageLoaded is false
        // because it moved earlier. Original and custom lists reload at once; the online list
        // waits for the mouse release, so no download starts mid-drag. Example: a drag that ends
        // at 5.7 sets listIndex to 5.
        if (prevTrackSliderPos - trackSliderPos == 0 && !isImageLoaded && !isButtonPressed &&
            ((trackType != Track.ONLINE_TYPE) || ((trackType == Track.ONLINE_TYPE) && Input.GetMouseButtonUp(0))))
        {
            // If an online download is still pending, the drag is undone by snapping the slider
            // back to the loading track.
            if (isOnlineTrackLoaded)
            {
                listIndex = (int)Mathf.Floor(trackSliderPos);
                StartCoroutine(UpdateTrackImage());
            }
            else
                trackSliderPos = listIndex;
        }
        else if (prevTrackSliderPos - trackSliderPos == 0 && !isImageLoaded && !isButtonPressed && (trackType == Track.ONLINE_TYPE) && Input.GetMouseButton(0))
        {
            // While the mouse is held on the online list, only the cached copy is shown, through
            // UpdateTempTrackImage, which never downloads.
            listIndex = (int)Mathf.Floor(trackSliderPos);
            UpdateTempTrackImage();
        }
        else if (prevTrackSliderPos != trackSliderPos && !isButtonPressed)
            isImageLoaded = false;

        // Stored after the checks, so the next frame compares against this frame's slider value.
        prevTrackSliderPos = trackSliderPos;

        // The left arrow key steps back one track; at index 0 it stays at 0 and reloads nothing.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            listIndex--;
            if (listIndex >= 0)
            {
                trackSliderPos = listIndex;
                StartCoroutine(UpdateTrackImage());
            }
            else
                listIndex = 0;
            if ((!isDownloadingRating) && (trackType == Track.ONLINE_TYPE))
                StartCoroutine(GetRating());
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // The right arrow key steps forward. Past the end it is clamped to the last index;
            // with 12 original tracks, index 12 becomes 11.
            listIndex++;

            if (((trackType == Track.ORIGINAL_TYPE) && (listIndex < trackList.Length)) ||
                ((trackType == Track.ONLINE_TYPE) && (listIndex < onlineTrackList.Length)) ||
                ((trackType == Track.CUSTOM_TYPE) && (listIndex < customTrackList.Length)))
            {
                trackSliderPos = listIndex;
                StartCoroutine(UpdateTrackImage());
            }
            else
            {
                if (trackType == Track.ORIGINAL_TYPE)
                    listIndex = trackList.Length - 1;
                else if (trackType == Track.ONLINE_TYPE)
                    listIndex = onlineTrackList.Length - 1;
                else
                    listIndex = customTrackList.Length - 1;
                trackSliderPos = listIndex;
            }

            if ((!isDownloadingRating) && (trackType == Track.ONLINE_TYPE))
                StartCoroutine(GetRating());
        }

        // R forces a fresh download of the selected online track, even when a cached copy exists.
        if (Input.GetKeyDown("r") && (trackType == Track.ONLINE_TYPE))
            StartCoroutine(RedownloadTrack());

        // A mouse release anywhere, such as after a slider drag, refreshes the online rating,
        // unless an arrow button press already started one.
        if ((!isDownloadingRating) && (Input.GetKeyUp(KeyCode.Mouse0)) && (trackType == Track.ONLINE_TYPE) && (!isButtonPressed))
            StartCoroutine(GetRating());

        /////////////////////////////////
        // Settings Manager Script
        /////////////////////////////////

        if (InputManager.GetButtonDown("DPL", 1))
            settingsGroup--;

        // Together with the DPL check, these pad buttons step settingsGroup down or up, and the
        // clamp keeps it within 0 to 2.
        if (InputManager.GetButtonDown("DPR", 1))
            settingsGroup++;

        settingsGroup = Mathf.Clamp(settingsGroup, 0, 2);

        // A changed group starts the slide animation once; updating prevGroup afterwards prevents
        // a restart on the next frame.
        if (prevGroup != settingsGroup)
            StartCoroutine(AnimateGroup());

        prevGroup = settingsGroup;
    }

    /// <summary>
    /// Eases groupOffset toward the target for settingsGroup over 1.5 seconds. Each frame
    /// interpolates from the current offset rather than the start, with t = 0.5 * elapsed, so t
    /// reaches 0.75 and the offset closes in on the target. Going to group 2, for example, moves it
    /// from 0 toward -550.
    /// </summary>
    public IEnumerator AnimateGroup()
    {
        float tTime = Time.time;

        while (Time.time < tTime + 1.5f)
        {
            groupOffset = (int)Mathf.SmoothStep(groupOffset, (settingsGroup - 1) * -550, 0.5f * (Time.time - tTime));
            yield return null;
        }
    }

    /// <summary>
    /// Unity calls this for every GUI event, so controls are redrawn and read several times per
    /// frame; values changed here are plain field writes that Update reacts to on its next run.
    /// </summary>
    public void OnGUI()
    {
        maxwidth = Screen.width;
        maxheight = Screen.height;

        // Scaled layout: controls are placed as if the screen were widthLimit wide, then scaled
        // uniformly. On 640x480 the scale is 0.5, maxwidth is 1280 and maxheight is 1280 * 480 /
        // 640 = 960.
        if (Screen.width < widthLimit || isMobile)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f * Screen.width / widthLimit, 1.0f * Screen.width / widthLimit, 1));
            maxwidth = widthLimit;
            maxheight = widthLimit * Screen.height / Screen.width;
        }
        // Uses the scaled height in integer arithmetic even when no scaling applies; for 1920x1080
        // it is 1080 * 1280 / 1920 = 720.
        int groupHeight = Screen.height * widthLimit / Screen.width;

        // The group starts at maxwidth / 2 - 1000 + groupOffset, so x = 1000 inside it is the
        // screen middle at offset 0. The rider column lies left of it, the track column around it,
        // landscape and options to the right; an offset of 550 or -550 centres the rider or
        // options column.
        int center = 1000;

        GUI.BeginGroup(new Rect(groupOffset - center + maxwidth * 0.5f, 20, center * 2 + 200, groupHeight));

        GUI.skin = skinrest;

        // Each of these four buttons cycles one value and wraps to 0: pilot through selPilot,
        // riderStyle 0 to 3, bike 0 to 1, bikeStyle 0 to 4.
        if (GUI.Button(new Rect(center - 860, groupHeight * 0.5f - 120, 140, 60), LanguageManager.GetText("Rider")))
        {
            pilot++;
            if (pilot >= selPilot.Length)
                pilot = 0;
        }

        if (GUI.Button(new Rect(center - 860, groupHeight * 0.5f - 40, 140, 60), LanguageManager.GetText("Outfit")))
        {
            riderStyle++;
            if (riderStyle > 3)
                riderStyle = 0;
        }

        if (GUI.Button(new Rect(center - 860, groupHeight * 0.5f + 40, 140, 60), LanguageManager.GetText("Bike")))
        {
            bike++;
            if (bike > 1)
                bike = 0;
        }

        if (GUI.Button(new Rect(center - 860, groupHeight * 0.5f + 120, 140, 60), LanguageManager.GetText("Color")))
        {
            bikeStyle++;
            if (bikeStyle > 4)
                bikeStyle = 0;
        }

        GUI.skin = null;

        // Shows the camera image from rendTexture, stretched to a 400 square with alpha blending
        // off.
        GUI.DrawTexture(new Rect(center - 700, groupHeight * 0.5f - 180, 400, 400), rendTexture, ScaleMode.StretchToFill, false, 0);

        GUI.skin = skinleft;
        // Three one-cell grids share trackType. Each receives trackType minus its own offset, so
        // only the active grid sees index 0 and shows it selected. A click returns 0, and adding
        // the offset back gives 0, 1 or 2. Without a click each grid returns what it received,
        // leaving trackType unchanged.
        trackType = GUI.SelectionGrid(new Rect(center - 240, groupHeight * 0.5f - 140, 100, 60), trackType, new string[] { LanguageManager.GetText("Original") }, 1);

        GUI.skin = skincenter;
        // Online stays greyed out until LoadTrackList finds online entries, and Custom stays
        // greyed out while the custom list is empty.
        GUI.enabled = isOnlineListLoaded;
        trackType = 1 + GUI.SelectionGrid(new Rect(center - 140, groupHeight * 0.5f - 140, 100, 60), trackType - 1, new string[] { LanguageManager.GetText("Online") }, 1);
        GUI.enabled = true;

        GUI.skin = skinright;
        GUI.enabled = (customTrackList.Length > 0);
        trackType = 2 + GUI.SelectionGrid(new Rect(center - 40, groupHeight * 0.5f - 140, 100, 60), trackType - 2, new string[] { LanguageManager.GetText("Custom") }, 1);
        GUI.enabled = true;

        GUI.skin = skinrest;
        GUI.Label(new Rect(center - 240, groupHeight * 0.5f - 70, 180, 30), trackName2);
        GUI.Label(new Rect(center - 50, groupHeight * 0.5f - 70, 110, 30), trackAuthor);
        // Stars appear only for online tracks with a positive rating; every UpdateTrackImage call
        // sets rating to -1, hiding them until GetRating answers.
        if ((rating > 0) && trackType == Track.ONLINE_TYPE)
        {
            GUI.skin = emptySkin;
            GUI.Label(new Rect(center - 128, groupHeight * 0.5f - 24, 16, 16), stars[0]);
            GUI.Label(new Rect(center - 112, groupHeight * 0.5f - 24, 16, 16), stars[1]);
            GUI.Label(new Rect(center - 96, groupHeight * 0.5f - 24, 16, 16), stars[2]);
            GUI.Label(new Rect(center - 80, groupHeight * 0.5f - 24, 16, 16), stars[3]);
            GUI.Label(new Rect(center - 64, groupHeight * 0.5f - 24, 16, 16), stars[4]);
        }

        GUI.skin = null;

        // A click on the preview starts the game only once the image is loaded, so a downloading
        // track cannot be launched. The skinImage button that follows draws a frame over the same
        // rect, and its result is ignored.
        if (GUI.Button(new Rect(center - 190, groupHeight * 0.5f - 5, 200, 150), trackImage) && isImageLoaded)
            GUINavegation.gotoGame = true;

        GUI.skin = skinImage;
        GUI.Button(new Rect(center - 190, groupHeight * 0.5f - 5, 200, 150), String.Empty);

        // The on-screen arrows repeat the arrow-key logic but also set isButtonPressed, so
        // Update's slider and mouse-up handlers start no second load or rating for the same click.
        GUI.skin = skinArrowLeft;
        if (GUI.Button(new Rect(center - 250, groupHeight * 0.5f - 5, 50, 150), String.Empty) && isImageLoaded)
        {
            GUISettingssOriginal.listIndex--;
            isButtonPressed = true;
            if (GUISettingssOriginal.listIndex >= 0)
            {
                trackSliderPos = GUISettingssOriginal.listIndex;
                StartCoroutine(UpdateTrackImage());
                if ((!isDownloadingRating) && (trackType == Track.ONLINE_TYPE))
                    StartCoroutine(GetRating());
            }
            else
                GUISettingssOriginal.listIndex = 0;
        }

        GUI.skin = skinArrowRight;
        if (GUI.Button(new Rect(center + 20, groupHeight * 0.5f - 5, 50, 150), String.Empty) && isImageLoaded)
        {
            GUISettingssOriginal.listIndex++;
            isButtonPressed = true;

            if (((trackType == Track.ORIGINAL_TYPE) && (listIndex < trackList.Length)) ||
                ((trackType == Track.ONLINE_TYPE) && (listIndex < onlineTrackList.Length)) ||
                ((trackType == Track.CUSTOM_TYPE) && (listIndex < customTrackList.Length)))
            {
                trackSliderPos = listIndex;
                // Syncing prevTrackSliderPos stops Update from reading the jump as a slider drag.
                prevTrackSliderPos = trackSliderPos;
                StartCoroutine(UpdateTrackImage());
                if ((!isDownloadingRating) && (trackType == Track.ONLINE_TYPE))
                    StartCoroutine(GetRating());
            }
            else
            {
                if (trackType == Track.ORIGINAL_TYPE)
                    GUISettingssOriginal.listIndex = trackList.Length - 1;
                else if (trackType == Track.ONLINE_TYPE)
                    GUISettingssOriginal.listIndex = onlineTrackList.Length - 1;
                else
                    GUISettingssOriginal.listIndex = customTrackList.Length - 1;
                trackSliderPos = listIndex;
                prevTrackSliderPos = trackSliderPos;
            }
        }

        GUI.skin = skinrest;
        // Clamped before drawing, because after a switch to a shorter list the slider value can
        // exceed the new maximum.
        if (!(trackSliderPos <= trackSliderMaxPos))
            trackSliderPos = trackSliderMaxPos;

        // Returns a float; Update turns it into listIndex only once it stops moving.
        trackSliderPos = GUI.HorizontalSlider(new Rect(center - 260, groupHeight * 0.5f + 160, 340, 60), trackSliderPos, 0, trackSliderMaxPos);

        GUI.skin = skinrest;
        GUI.Label(new Rect(center + 160, groupHeight * 0.5f - 130, 200, 30), LanguageManager.GetText("Landscape"));

        GUI.skin = skintop;
        // Same offset trick as the type grids: Spring is 0, Summer 1 and Fall 2 in a two-cell
        // grid, Winter 3. The loaders also copy each track's terrainIndex here, so picking a track
        // overrides this choice.
        selectedTerrain = GUI.SelectionGrid(new Rect(center + 160, groupHeight * 0.5f - 100, 120, 60), selectedTerrain, new string[] { LanguageManager.GetText("Spring") }, 1);
        GUI.skin = skinmiddle;
        selectedTerrain = 1 + GUI.SelectionGrid(new Rect(center + 160, groupHeight * 0.5f - 40, 120, 120), selectedTerrain - 1, new string[] { LanguageManager.GetText("Summer"), LanguageManager.GetText("Fall") }, 1);
        GUI.skin = skinbottom;
        selectedTerrain = 3 + GUI.SelectionGrid(new Rect(center + 160, groupHeight * 0.5f + 80, 120, 60), selectedTerrain - 3, new string[] { LanguageManager.GetText("Winter") }, 1);

        GUI.skin = skinrest;
        GUI.Label(new Rect(center + 400, groupHeight * 0.5f - 140, 200, 30), LanguageManager.GetText("Sounds Volume"));
        volumeFX = GUI.HorizontalSlider(new Rect(center + 400, groupHeight * 0.5f - 110, 200, 60), volumeFX, 0, 1.0f);
        GUI.Label(new Rect(center + 400, groupHeight * 0.5f - 60, 200, 30), LanguageManager.GetText("Music Volume"));
        volumeBG = GUI.HorizontalSlider(new Rect(center + 400, groupHeight * 0.5f - 30, 200, 60), volumeBG, 0, 0.5f);

        fastRender = GUI.Toggle(new Rect(center + 400, groupHeight * 0.5f + 40, 250, 60), fastRender, LanguageManager.GetText("Faster Render"));
        showInstructions = GUI.Toggle(new Rect(center + 400, groupHeight * 0.5f + 120, 250, 60), showInstructions, LanguageManager.GetText("Show Instructions"));

        showControls = GUI.Toggle(new Rect(center + 700, groupHeight * 0.5f - 140, 300, 60), showControls, LanguageManager.GetText("Show Controls"));
        horizControls = GUI.Toggle(new Rect(center + 700, groupHeight * 0.5f - 70, 300, 60), horizControls, LanguageManager.GetText("Horizontal Controls"));
        invertControls = GUI.Toggle(new Rect(center + 700, groupHeight * 0.5f - 0, 300, 60), invertControls, LanguageManager.GetText("Inverted Controls"));
        // With accelerometer control on, the analog toggle is drawn greyed and cannot change;
        // GUI.enabled is reset right after, so later controls stay active.
        if (accelControl)
            GUI.enabled = false;
        else
            GUI.enabled = true;
        analogControl = GUI.Toggle(new Rect(center + 700, groupHeight * 0.5f + 70, 450, 60), analogControl, LanguageManager.GetText("Analog Touch Rider Control"));
        GUI.enabled = true;

        accelControl = GUI.Toggle(new Rect(center + 700, groupHeight * 0.5f + 140, 450, 60), accelControl, LanguageManager.GetText("Accelerometer Rider Control"));

        // Controls drawn after EndGroup lie outside the sliding group, so the header arrows and
        // flags stay fixed while panels animate.
        GUI.EndGroup();

        ////////////////////////////////////
        // Settings Manager Script
        ////////////////////////////////////
        if (settingsGroup == 0)
        {
            // First panel header: the left arrow is drawn disabled with an empty handler, and only
            // the right arrow moves on.
            GUI.skin = arrowLeft;
            GUI.enabled = false;
            if (GUI.Button(new Rect(maxwidth / 2 - 180, 100, 60, 60), String.Empty))
            {
            }
            GUI.enabled = true;

            GUI.Label(new Rect(maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("Rider and Bike"), CustomText);

            GUI.skin = arrowRight;
            if (GUI.Button(new Rect(maxwidth / 2 + 120, 100, 60, 60), String.Empty))
                settingsGroup++;
        }

        // Middle panel header: both arrows move by one panel, and Update animates the change.
        if (settingsGroup == 1)
        {
            GUI.skin = arrowLeft;
            if (GUI.Button(new Rect(maxwidth / 2 - 180, 100, 60, 60), String.Empty))
                settingsGroup--;

            GUI.Label(new Rect(maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("Track"), CustomText);
            GUI.skin = arrowRight;
            if (GUI.Button(new Rect(maxwidth / 2 + 120, 100, 60, 60), String.Empty))
                settingsGroup++;
        }

        // Last panel header: the right arrow is disabled, mirroring the first panel.
        if (settingsGroup == 2)
        {
            GUI.skin = arrowLeft;
            if (GUI.Button(new Rect(maxwidth / 2 - 180, 100, 60, 60), String.Empty))
                settingsGroup--;

            GUI.Label(new Rect(maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("Options"), CustomText);

            GUI.skin = arrowRight;
            GUI.enabled = false;
            if (GUI.Button(new Rect(maxwidth / 2 + 120, 100, 60, 60), String.Empty))
            {
            }
            GUI.enabled = true;
        }

        // Twelve one-cell grids share defaultLanguage with the same offset trick, so flag k gives
        // index k. Together they form a 720-wide row from 360 left of the centre to 360 right of
        // it, along the bottom 60 units.
        GUI.skin = skinFlags[0];
        GUISettingssOriginal.defaultLanguage = GUI.SelectionGrid(new Rect(maxwidth / 2 - 360, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage, new string[] { "" }, 1);
        GUI.skin = skinFlags[1];
        GUISettingssOriginal.defaultLanguage = 1 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 300, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 1, new string[] { "" }, 1);
        GUI.skin = skinFlags[2];
        GUISettingssOriginal.defaultLanguage = 2 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 240, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 2, new string[] { "" }, 1);
        GUI.skin = skinFlags[3];
        GUISettingssOriginal.defaultLanguage = 3 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 180, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 3, new string[] { "" }, 1);
        GUI.skin = skinFlags[4];
        GUISettingssOriginal.defaultLanguage = 4 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 120, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 4, new string[] { "" }, 1);
        GUI.skin = skinFlags[5];
        GUISettingssOriginal.defaultLanguage = 5 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 60, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 5, new string[] { "" }, 1);
        GUI.skin = skinFlags[6];
        GUISettingssOriginal.defaultLanguage = 6 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 0, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 6, new string[] { "" }, 1);
        GUI.skin = skinFlags[7];
        GUISettingssOriginal.defaultLanguage = 7 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 60, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 7, new string[] { "" }, 1);
        GUI.skin = skinFlags[8];
        GUISettingssOriginal.defaultLanguage = 8 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 120, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 8, new string[] { "" }, 1);
        GUI.skin = skinFlags[9];
        GUISettingssOriginal.defaultLanguage = 9 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 180, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 9, new string[] { "" }, 1);
        GUI.skin = skinFlags[10];
        GUISettingssOriginal.defaultLanguage = 10 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 240, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 10, new string[] { "" }, 1);
        GUI.skin = skinFlags[11];
        GUISettingssOriginal.defaultLanguage = 11 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 300, maxheight - 60, 60, 60), GUISettingssOriginal.defaultLanguage - 11, new string[] { "" }, 1);

        // LoadLanguage runs as a coroutine, so new texts appear when it finishes; prevLang keeps
        // it from starting again on the next event.
        if (GUISettingssOriginal.defaultLanguage != prevLang)
            StartCoroutine(LanguageManager.LoadLanguage(GUISettingssOriginal.defaultLanguage));
        prevLang = GUISettingssOriginal.defaultLanguage;
    }

    /// <summary>
    /// Takes the long online list from TrackRepository and enables the Online grid if
    /// onlineTrackList has entries. It then sets isAllLoaded, which lets waiting GetRating calls go
    /// on, finds trackName in the active list and loads its preview.
    /// </summary>
    public void LoadTrackList()
    {
        longOnlineTrackList = TrackRepository.Instance.LongTrackList;

        if (onlineTrackList.Length > 0)
            isOnlineListLoaded = true;

        isAllLoaded = true;
        GetIndexFromName();
        StartCoroutine(UpdateTrackImage());

        // A rating is fetched at once only when the screen opens on the online list and no request
        // is running.
        if (!isDownloadingRating && (trackType == Track.ONLINE_TYPE))
            StartCoroutine(GetRating());
    }

    /// <summary>
    /// Downloads the selected online track again, even if it is cached, and saves the result. While
    /// waiting it shows a copy of loadingImage and keeps isOnlineTrackLoaded false. On success the
    /// stored completion entry is removed, so the new copy shows as unfinished. On failure it uses
    /// the cached copy, or else the first original track.
    /// </summary>
    public IEnumerator RedownloadTrack()
    {
        Destroy(trackImage);
        trackImage = (Texture2D)Instantiate(loadingImage);
        isOnlineTrackLoaded = false;
        string innerTName = trackName.Replace(" ", "_");
        // Only refreshes the displayed trackName2; the download uses the underscored name built
        // above.
        FixTrackName();
        StartCoroutine(TrackDownloader.GetInstance().DownloadTrack(innerTName));
        // Polls the shared downloader each frame. A mouse click or a reported error ends the wait
        // and sets errorLoading, which sends the code down the offline path.
        while (!TrackDownloader.GetInstance().isTrackLoaded)
        {
            if (TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0))
            {
                TrackDownloader.GetInstance().errorLoading = true;
                break;
            }
            yield return null;
        }

        // If another loader finished a track while this one waited, that result is kept and this
        // coroutine stops without touching the image.
        if (isOnlineTrackLoaded)
            yield break;

        if (!TrackDownloader.GetInstance().errorLoading)
        {
            // The downloaded bytes are parsed into a new Track; the image is replaced and the
            // track saved only when LoadOnlineTrack succeeds.
            track = new Track(innerTName, TrackDownloader.GetInstance().trackData);

            if (track.LoadOnlineTrack())
            {
                Destroy(trackImage);
                trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                trackImage.LoadImage(track.imageData);

                isImageLoaded = true;
                isOnlineTrackLoaded = true;

                track.trackName = innerTName;
                track.SaveOnlineTrack();
                // Drops the completed mark by removing the first trackTimeList entry with this
                // name.
                ResetCompletedTrack();
            }
        }
        else
        {
            // The download failed or was cancelled, so the cached offline copy under the same name
            // is tried.
            if (track == null)
                track = new Track(innerTName, trackType);
            else
            {
                track.trackName = innerTName;
                track.trackType = trackType;
            }

            if (track.LoadOfflineTrack())
            {
                trackAuthor = LanguageManager.GetText("by:") + " " + track.author;

                Destroy(trackImage);
                trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                trackImage.LoadImage(track.imageData);

                isImageLoaded = true;
                isOnlineTrackLoaded = true;
            }
            else
            {
                // With no cached copy either, the screen switches to the original list and loads
                // its first track.
                listIndex = 0;
                trackType = Track.ORIGINAL_TYPE;
                trackName = trackList[listIndex];
                string tName = trackName.Replace(" ", "_");

                if (track == null)
                    track = new Track(tName, Track.ORIGINAL_TYPE);
                else
                {
                    track.trackName = tName;
                    track.trackType = Track.ORIGINAL_TYPE;
                }

                if (track.LoadTrack())
                {
                    Destroy(trackImage);
                    trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                    trackImage.LoadImage(track.imageData);

                    trackAuthor = LanguageManager.GetText("by:") + " " + track.author;

                    isImageLoaded = true;
                    isOnlineTrackLoaded = true;
                }
            }
        }
    }

    /// <summary>
    /// Previews the selected online entry while the slider is held, from the local cache only.
    /// Author and name come from the online lists when listIndex lies within them. A fresh Track is
    /// created on each call, and with no cached copy the preview becomes a copy of loadingImage
    /// rather than starting a download.
    /// </summary>
    public void UpdateTempTrackImage()
    {
        string tempName = String.Empty;

        if (longOnlineTrackList != null && longOnlineTrackList.Length > GUISettingssOriginal.listIndex)
        {
            // Entries in the long list are '|'-separated; the second field, trimmed, is the
            // author.
            string[] onlinepair = longOnlineTrackList[listIndex].Split("|"[0]);
            trackAuthor = LanguageManager.GetText("by:") + " " + onlinepair[1].Trim();
        }

        if (onlineTrackList != null && onlineTrackList.Length > GUISettingssOriginal.listIndex)
            GUISettingssOriginal.trackName = GUISettingssOriginal.onlineTrackList[GUISettingssOriginal.listIndex];

        FixTrackName();
        tempName = GUISettingssOriginal.trackName.Replace(" ", "_");

        track = new Track(tempName, trackType);

        if (track.LoadOfflineTrack())
        {
            Destroy(trackImage);
            trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
            trackImage.LoadImage(track.imageData);

            if (IsTrackCompleted())
            {
                trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
                trackImage.Apply();
            }

            isImageLoaded = true;
            isOnlineTrackLoaded = true;
            GUISettingssOriginal.selectedTerrain = track.terrainIndex;
        }
        else
        {
            Destroy(trackImage);
            trackImage = (Texture2D)Instantiate(loadingImage);
        }
    }

    /// <summary>
    /// Loads listIndex from the active list and makes it current, setting trackName, trackName2,
    /// trackAuthor, selectedTerrain and the image, and on success marking isImageLoaded and
    /// isOnlineTrackLoaded. Online tracks come from the cache or else a download; original and
    /// custom tracks load locally. An out-of-range index resets to 0, and an empty list ends the
    /// coroutine unchanged.
    /// </summary>
    public IEnumerator UpdateTrackImage()
    {
        string tName = String.Empty;

        // Hides the stars until a rating for the new selection arrives.
        rating = -1;
        if (trackType == Track.ONLINE_TYPE)
        {
            if (longOnlineTrackList != null && longOnlineTrackList.Length > GUISettingssOriginal.listIndex)
            {
                string[] pair = longOnlineTrackList[GUISettingssOriginal.listIndex].Split("|"[0]);
                trackAuthor = LanguageManager.GetText("by:") + " " + pair[1].Trim();
            }

            if (onlineTrackList != null && onlineTrackList.Length > GUISettingssOriginal.listIndex)
                GUISettingssOriginal.trackName = GUISettingssOriginal.onlineTrackList[GUISettingssOriginal.listIndex];

            if (GUISettingssOriginal.listIndex >= onlineTrackList.Length || GUISettingssOriginal.listIndex < 0)
            {
                if (onlineTrackList.Length > 0)
                    GUISettingssOriginal.listIndex = 0;
                else
                    yield break;
            }

            tName = GUISettingssOriginal.trackName.Replace(" ", "_");
            FixTrackName();

            if (track == null)
                track = new Track(tName, GUISettingssOriginal.trackType);
            else
            {
                track.trackName = tName;
                track.trackType = GUISettingssOriginal.trackType;
            }

            // A cached copy is used only if its author matches the one just read from the long
            // online list into trackAuthor; otherwise the track is downloaded as if no copy
            // existed.
            if (track.LoadOfflineTrack() && (trackAuthor.Equals(LanguageManager.GetText("by:") + " " + track.author)))
            {
                Destroy(trackImage);
                trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                trackImage.LoadImage(track.imageData);

                // A finished track gets checkedImage copied into the 20x20 block at x 179 to 198,
                // y 129 to 148. Texture coordinates start at the bottom left, so this is the
                // top-right corner of the 200x150 preview. Apply uploads the change, and
                // checkedImage is expected to be 20x20 so it fills the block.
                if (IsTrackCompleted())
                {
                    trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
                    trackImage.Apply();
                }

                trackAuthor = LanguageManager.GetText("by:") + " " + track.author;

                isImageLoaded = true;
                isOnlineTrackLoaded = true;
                GUISettingssOriginal.selectedTerrain = track.terrainIndex;
            }
            else
            {
                // Not cached: show a copy of loadingImage and mark the online track as not loaded,
                // which makes Update hold the slider. Then wait for the shared downloader; a click
                // cancels the wait.
                Destroy(trackImage);
                trackImage = (Texture2D)Instantiate(loadingImage);
                isOnlineTrackLoaded = false;
                StartCoroutine(TrackDownloader.GetInstance().DownloadTrack(GUISettingssOriginal.trackName.Replace(" ", "_")));

                while (!TrackDownloader.GetInstance().isTrackLoaded)
                {
                    if (TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0))
                    {
                        TrackDownloader.GetInstance().errorLoading = true;
                        break;
                    }
                    yield return null;
                }

                // If another loader finished meanwhile, its result wins and this coroutine leaves
                // the image alone.
                if (isOnlineTrackLoaded)
                    yield break;

                if (!TrackDownloader.GetInstance().errorLoading)
                {
                    // A successful download is saved under the underscored name, so the next visit
                    // finds it in the cache.
                    track = new Track(tName, TrackDownloader.GetInstance().trackData);
                    if (track.LoadOnlineTrack())
                    {
                        Destroy(trackImage);
                        trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                        trackImage.LoadImage(track.imageData);

                        if (IsTrackCompleted())
                        {
                            trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
                            trackImage.Apply();
                        }

                        isImageLoaded = true;
                        isOnlineTrackLoaded = true;

                        track.trackName = tName;
                        track.SaveOnlineTrack();
                        trackAuthor = LanguageManager.GetText("by:") + " " + track.author;
                        GUISettingssOriginal.selectedTerrain = track.terrainIndex;
                    }
                }
                else
                {
                    // After a failed download, the first online entry falls back to the first
                    // original track. Changing trackType also makes the next Update treat this as
                    // a type switch and load the original list from index 0. Any other index just
                    // shows noImage.
                    if (GUISettingssOriginal.listIndex == 0)
                    {
                        GUISettingssOriginal.trackType = Track.ORIGINAL_TYPE;
                        GUISettingssOriginal.trackName = GUISettingssOriginal.trackList[GUISettingssOriginal.listIndex];
                        trackName2 = String.Copy(GUISettingssOriginal.trackName);
                        tName = GUISettingssOriginal.trackName.Replace(" ", "_");

                        if (track == null)
                            track = new Track(tName, Track.ORIGINAL_TYPE);
                        else
                        {
                            track.trackName = tName;
                            track.trackType = Track.ORIGINAL_TYPE;
                        }
                        if (track.LoadTrack())
                        {
                            Destroy(trackImage);
                            trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                            trackImage.LoadImage(track.imageData);
                            if (IsTrackCompleted())
                            {
                                trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
                                trackImage.Apply();
                            }

                            trackAuthor = LanguageManager.GetText("by:") + " " + track.author;

                            isImageLoaded = true;
                            isOnlineTrackLoaded = true;
                            GUISettingssOriginal.selectedTerrain = track.terrainIndex;
                        }
                    }
                    else
                    {
                        Destroy(trackImage);
                        trackImage = (Texture2D)Instantiate(noImage);
                    }
                }
            }
        }
        else
        {
            if (GUISettingssOriginal.trackType == Track.ORIGINAL_TYPE)
            {
                if (GUISettingssOriginal.listIndex >= trackList.Length || GUISettingssOriginal.listIndex < 0)
                {
                    if (trackList.Length > 0)
                        GUISettingssOriginal.listIndex = 0;
                    else
                        yield break;
                }

                GUISettingssOriginal.trackName = GUISettingssOriginal.trackList[GUISettingssOriginal.listIndex];
                tName = GUISettingssOriginal.trackName.Replace(" ", "_");
                trackName2 = String.Copy(GUISettingssOriginal.trackName);

                if (track == null)
                    track = new Track(tName, GUISettingssOriginal.trackType);
                else
                {
                    track.trackName = tName;
                    track.trackType = GUISettingssOriginal.trackType;
                }

                // The old texture becomes a blank one before loading, so the preview stays blank
                // if LoadTrack fails.
                Destroy(trackImage);
                trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                if (track.LoadTrack())
                {
                    trackImage.LoadImage(track.imageData);
                    if (IsTrackCompleted())
                    {
                        trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
                        trackImage.Apply();
                    }

                    GUISettingssOriginal.selectedTerrain = track.terrainIndex;
                    trackAuthor = LanguageManager.GetText("by:") + " " + track.author;
                    isImageLoaded = true;
                    isOnlineTrackLoaded = true;
                    // Clearing isButtonPressed re-enables Update's slider handling after an
                    // arrow-button click.
                    isButtonPressed = false;
                }
            }
            else
            {
                // Custom list: the same steps as the original list, loaded with LoadCustomTrack.
                if (GUISettingssOriginal.listIndex >= customTrackList.Length || GUISettingssOriginal.listIndex < 0)
                {
                    if (customTrackList.Length > 0)
                        GUISettingssOriginal.listIndex = 0;
                    else
                        yield break;
                }

                GUISettingssOriginal.trackName = GUISettingssOriginal.customTrackList[GUISettingssOriginal.listIndex];
                tName = GUISettingssOriginal.trackName.Replace(" ", "_");
                trackName2 = String.Copy(GUISettingssOriginal.trackName);

                if (track == null)
                    track = new Track(tName, GUISettingssOriginal.trackType);
                else
                {
                    track.trackName = tName;
                    track.trackType = GUISettingssOriginal.trackType;
                }

                Destroy(trackImage);
                trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, false);
                if (track.LoadCustomTrack())
                {
                    trackImage.LoadImage(track.imageData);
                    if (IsTrackCompleted())
                    {
                        trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
                        trackImage.Apply();
                    }
                    GUISettingssOriginal.selectedTerrain = track.terrainIndex;
                    trackAuthor = LanguageManager.GetText("by:") + " " + track.author;

                    isImageLoaded = true;
                    isOnlineTrackLoaded = true;
                    isButtonPressed = false;
                }
            }
        }
    }

    /// <summary>
    /// Scans trackTimeList for an entry whose text before the first '|' equals trackName exactly,
    /// spaces included. The first match returns true and an empty list returns false. The shared
    /// fields i and pair serve as loop state.
    /// </summary>
    public bool IsTrackCompleted()
    {
        pair = String.Empty;
        for (i = 0; i < trackTimeList.length; i++)
        {
            pair = (trackTimeList[i] as String).Split("|"[0])[0];
            if (pair.Equals(GUISettingssOriginal.trackName))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Removes only the first entry matching trackName and stops, so any later duplicates stay.
    /// </summary>
    public void ResetCompletedTrack()
    {
        pair = String.Empty;
        for (i = 0; i < trackTimeList.length; i++)
        {
            pair = (trackTimeList[i] as String).Split("|"[0])[0];
            if (pair.Equals(GUISettingssOriginal.trackName))
            {
                trackTimeList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Finds trackName in the active list and selects it; an unknown name leaves listIndex at 0.
    /// The slider and prevTrackSliderPos are both set to the result, so Update does not read it as
    /// a drag. If trackName is the fourth original entry, both become 3.
    /// </summary>
    public void GetIndexFromName()
    {
        string[] searchList;

        if (trackType == Track.ORIGINAL_TYPE)
            searchList = trackList;
        else if (trackType == Track.ONLINE_TYPE)
            searchList = onlineTrackList;
        else
            searchList = customTrackList;

        listIndex = 0;
        for (int i = 0; i < searchList.Length; i++)
            if (searchList[i].Equals(trackName))
            {
                listIndex = i;
                break;
            }

        isTrackFound = true;

        trackSliderPos = listIndex;
        prevTrackSliderPos = trackSliderPos;
    }

    /// <summary>
    /// Fills star slot i, for i from 1 to 5, with a full star when rating is above i - 0.25, a half
    /// star above i - 0.75, and otherwise an empty one. A rating of 3.4 gives full, full, full,
    /// half (3.4 &gt; 3.25), empty; -1 gives five empty stars.
    /// </summary>
    public void RatingToStars()
    {
        for (i = 1; i < 6; i++)
        {
            if (rating > i - 0.25f)
                stars[i - 1] = fullstar;
            else if (rating > i - 0.75f)
                stars[i - 1] = halfstar;
            else
                stars[i - 1] = emptystar;
        }
    }

    /// <summary>
    /// Fetches the selected online track's score into rating. On the online list it first waits for
    /// LoadTrackList and then one second. It sends the underscored list name with an MD5 hash of
    /// that name joined to a fixed string. The reply is kept only if that name is still selected;
    /// otherwise rating becomes -1.
    /// </summary>
    public IEnumerator GetRating()
    {
        isDownloadingRating = true;

        if (trackType == Track.ONLINE_TYPE)
        {
            while (!isAllLoaded)
                yield return null;

            // Because isDownloadingRating already blocks new requests, the index read after this
            // pause is whatever the player settled on during it.
            yield return new WaitForSeconds(1);
        }

        trackRanking = GUISettingssOriginal.onlineTrackList[GUISettingssOriginal.listIndex].Replace(" ", "_");
        hash = Md5.Md5Sum(trackRanking + "YOUR_RATING_SALT");

        getrating = new WWW("http://www.tracks.example/Motorbike/GetRating.php?Track=" + trackRanking + "&Hash=" + hash);

        yield return getrating;

        if (trackRanking.Equals(GUISettingssOriginal.onlineTrackList[GUISettingssOriginal.listIndex].Replace(" ", "_")))
        {
            // A failed request counts as no rating, which hides the stars.
            if (getrating.error != null)
            {
                rating = -1;
            }
            else
                rating = UnityBuiltins.parseFloat(getrating.text);
        }
        else
            rating = -1;

        // The stars are rebuilt and both flags cleared in every case, which re-enables the rating
        // triggers and, after an arrow-button click, Update's slider handling.
        RatingToStars();
        isDownloadingRating = false;
        isButtonPressed = false;
    }

    /// <summary>
    /// Builds trackName2 from trackName, replacing the first character with its character code
    /// minus 64 when that is positive. A name starting with 'C' (67) gets '3' instead; the default
    /// name starts with '0' (48), gives -16 and stays unchanged.
    /// </summary>
    public void FixTrackName()
    {
        trackName2 = String.Copy(GUISettingssOriginal.trackName);
        firstChar = trackName2[0];
        char2Int = System.Convert.ToInt32(firstChar) - 64;
        if (char2Int > 0)
            trackName2 = char2Int.ToString() + trackName2.Substring(1);
    }
}
