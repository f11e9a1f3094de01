// The scenes of the build, made in code (Unity's scene files are not in the repository): Intro, About, Settings here,
// Game and Editor in GameScene.cs and EditorScene.cs, the bike and rider in Rig.cs. Art and sound are blank
// placeholders with a name and a size or length.
using System;
using System.Globalization;
using UnityEngine;

public static partial class Scenes
{
	// Everything the start needs before the first scene: invariant numbers, the input axes Moto2 reads, the scenes.
	public static void Register()
	{
		// Invariant culture makes any number parsed or printed without an explicit culture use '.'
		// decimals; the default setting covers threads started later, and CurrentCulture covers
		// the running one.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Input.DefineAxis("Acceleration", "up", "down");
		Input.DefineAxis("Body Lean", "right", "left");
		Input.DefineAxis("Brake", "space", null);
		// These names are the ones Application.LoadLevel takes; Program loads Intro right after
		// this.
		Engine.RegisterScene("Intro", Intro);
		Engine.RegisterScene("About", About);
		Engine.RegisterScene("Settings", Settings);
		Engine.RegisterScene("Game", Game);
		Engine.RegisterScene("Editor", Editor);
	}

	static void Intro()
	{
		// Each menu scene clears the skybox and puts a main camera 10 back from the origin.
		RenderSettings.skybox = null;
		MainCamera(0, 0, -10);
		GameObject intro = Obj("Intro");
		intro.AddComponent<AudioSource>().clip = Clip("IntroSound", 1f);
		PlayIntroSound sound = intro.AddComponent<PlayIntroSound>();
		sound.appStore = AppStore.TresDm;
		sound.skinrest = Skin("skinrest");
		Obj("Splash").AddComponent<Splash>();
		Obj("LanguageManager").AddComponent<LanguageManager>();
		Obj("TrackDownloader").AddComponent<TrackDownloader>(); // lives on: it keeps itself with DontDestroyOnLoad
	}

	static void About()
	{
		RenderSettings.skybox = null;
		MainCamera(0, 0, -10);
		GameObject about = Obj("About");
		GUIAbout3DM screen = about.AddComponent<GUIAbout3DM>();
		screen.CustomText = Style("CustomText");
		screen.TitleText = Style("TitleText");
		screen.blackBox = Tex("blackBox", 64, 64);
		screen.skinrest = Skin("skinrest");
		screen.skinGrey = Skin("skinGrey");
		about.AddComponent<GUINavegation>();
	}

	static void Settings()
	{
		RenderSettings.skybox = null;
		MainCamera(0, 0, -10);
		GameObject settings = Obj("Settings");
		GUISettingss menu = settings.AddComponent<GUISettingss>();
		menu.skintop = Skin("skintop");
		menu.skinmiddle = Skin("skinmiddle");
		menu.skinbottom = Skin("skinbottom");
		menu.skinrest = Skin("skinrest");
		menu.skinleft = Skin("skinleft");
		menu.skincenter = Skin("skincenter");
		menu.skinright = Skin("skinright");
		menu.skinImage = Skin("skinImage");
		menu.skinImagePS3 = Skin("skinImagePS3");
		menu.skinArrowLeft = Skin("skinArrowLeft");
		menu.skinArrowRight = Skin("skinArrowRight");
		menu.emptySkin = Skin("emptySkin");
		menu.skinTracks = Skin("skinTracks");
		menu.arrowLeft = Skin("arrowLeft");
		menu.arrowRight = Skin("arrowRight");
		menu.skinFlags = new GUISkin[12];
		// LanguageManager.langNames must hold at least twelve names, or this indexing throws; each
		// skin is named Flag followed by one of them.
		for (int i = 0; i < 12; i++) menu.skinFlags[i] = Skin("Flag" + LanguageManager.langNames[i]);
		menu.noImage = Tex("noImage", 200, 150);
		menu.loadingImage = Tex("loadingImage", 200, 150);
		menu.checkedImage = Tex("checkedImage", 20, 20);
		// 400 is 20 × 20, one colour per pixel of checkedImage, which SetPixels needs; Apply then
		// uploads it.
		Color[] tick = new Color[400];
		for (int i = 0; i < tick.Length; i++) tick[i] = Color.green;
		menu.checkedImage.SetPixels(tick); // the tick stamped on completed tracks, green so that it shows
		menu.checkedImage.Apply();
		menu.stars = Texs("star", 5, 32, 32);
		menu.emptystar = Tex("emptystar", 32, 32);
		menu.halfstar = Tex("halfstar", 32, 32);
		menu.fullstar = Tex("fullstar", 32, 32);
		// The third argument is a 16-bit depth buffer.
		menu.rendTexture = new RenderTexture(400, 400, 16);
		menu.rendTexture.name = "RiderPreview";
		menu.CustomText = Style("CustomText");
		settings.AddComponent<GUINavegation>();

		// the rider preview drawn into rendTexture: the four riders and the two bikes, the chosen one shown
		GameObject preview = Obj("Preview", null, 0, -5000, 0);
		Obj("PreviewCamera", preview, 0, 40, -150).AddComponent<Camera>().targetTexture = menu.rendTexture;
		RiderPreview show = preview.AddComponent<RiderPreview>();
		show.riders = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject rider = Obj("Rider", preview, 0, 0, 0);
			StyleControlPilot style = rider.AddComponent<StyleControlPilot>();
			// Unlike the game rig, all four preview riders share the names RiderSuit0–3 and
			// RiderHelmet0–3, each with its own material objects.
			style.styles1 = Mats("RiderSuit", 4);
			style.styles2 = Mats("RiderHelmet", 4);
			Vis("Body", rider, 0, 50, 0).GetComponent<Renderer>().sharedMaterials = new Material[] { style.styles1[0], style.styles2[0] };
			Vis("Boots", rider, 0, 15, 0);
			show.riders[i] = rider;
		}
		show.bikes = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject body = Obj("TRIAL", preview, 0, 0, 0);
			body.AddComponent<StyleControl>().styles = Mats("BikePaint", 5);
			Vis("Chasis", body, 0, 20, 0);
			Vis("Glass", body, 20, 40, 0);
			show.bikes[i] = body;
		}
	}

	// ---- shapes

	static GameObject Obj(string name) { return Obj(name, null, 0, 0, 0); }
	static GameObject Obj(string name, GameObject parent, float x, float y, float z)
	{
		// Parenting first and only then setting the local position, rotation and scale makes x, y,
		// z relative to the parent, since assigning transform.parent keeps the world pose; without
		// a parent they are world values and the layer stays default.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	// a visible part: a mesh filter and a renderer with its own blank material
	static GameObject Vis(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = Obj(name, parent, x, y, z);
		go.AddComponent<MeshFilter>();
		// Mat makes a new material on each call, so no two parts share one; each is named after
		// its part.
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		return go;
	}

	// a visible part with a box collider of the given size
	static GameObject Solid(string name, GameObject parent, Vector3 at, Vector3 size)
	{
		GameObject go = Vis(name, parent, at.x, at.y, at.z);
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static Camera MainCamera(float x, float y, float z)
	{
		GameObject go = Obj("Main Camera", null, x, y, z);
		// The MainCamera tag lets Camera.main find it; a far plane of 10000 reaches past the
		// editor camera's distance of 3000 to the line.
		go.tag = "MainCamera";
		go.AddComponent<AudioListener>();
		Camera camera = go.AddComponent<Camera>();
		camera.farClipPlane = 10000;
		return camera;
	}

	static Mesh Cube(float size)
	{
		Mesh mesh = new Mesh();
		mesh.name = "Cube";
		Vector3[] v = new Vector3[8];
		// Bits 0, 1 and 2 of i choose +size/2 or -size/2 on x, y and z: i = 5, binary 101, gives
		// (12, -12, 12) for size 24.
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) != 0 ? size : -size, (i & 2) != 0 ? size : -size, (i & 4) != 0 ? size : -size) * 0.5f;
		mesh.vertices = v;
		// Thirty-six indices make twelve triangles, two per face.
		mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

	// ---- blank assets

	static Texture2D Tex(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	static Texture2D[] Texs(string name, int count, int width, int height)
	{
		Texture2D[] all = new Texture2D[count];
		for (int i = 0; i < count; i++) all[i] = Tex(name + i, width, height);
		return all;
	}

	static AudioClip Clip(string name, float length) { return AudioClip.Create(name, length); }

	static AudioClip[] Clips(string name, int count, float length)
	{
		AudioClip[] all = new AudioClip[count];
		for (int i = 0; i < count; i++) all[i] = Clip(name + i, length);
		return all;
	}

	static Material Mat(string name)
	{
		// Every material uses the Diffuse shader.
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	static Material[] Mats(string name, int count)
	{
		Material[] all = new Material[count];
		for (int i = 0; i < count; i++) all[i] = Mat(name + i);
		return all;
	}

	static GUISkin Skin(string name)
	{
		GUISkin s = new GUISkin();
		s.name = name;
		return s;
	}

	static GUIStyle Style(string name) { return new GUIStyle { name = name }; }
}

// Settings-scene glue (the preview rig of the original scene): shows the chosen rider and bike and gives them the
// chosen outfit and colour whenever the menu changes them.
public class RiderPreview : MonoBehaviour
{
	public GameObject[] riders;
	public GameObject[] bikes;
	int shown = -1;

	void Update()
	{
		int pilot = GUISettingss.pilot, bike = GUISettingss.bike;
		// choice packs the four settings into one number: pilot 1, bike 1, riderStyle 2 and
		// bikeStyle 3 give 1 + 4 × (1 + 2 × (2 + 12)) = 117; it is distinct for pilot 0–3, bike
		// 0–1 and riderStyle 0–3.
		int choice = pilot + 4 * (bike + 2 * (GUISettingss.riderStyle + 4 * GUISettingss.bikeStyle));
		// shown starts at -1, below any choice made from non-negative settings, so the first valid
		// frame always draws; an out-of-range pilot or bike returns before shown changes and is
		// checked again next frame.
		if (choice == shown || pilot < 0 || pilot >= riders.Length || bike < 0 || bike >= bikes.Length) return;
		shown = choice;
		// Only the chosen rider and bike stay active.
		for (int i = 0; i < riders.Length; i++) riders[i].SetActive(i == pilot);
		for (int i = 0; i < bikes.Length; i++) bikes[i].SetActive(i == bike);
		StyleControlPilot outfit = riders[pilot].GetComponent<StyleControlPilot>();
		StyleControl paint = bikes[bike].GetComponent<StyleControl>();
		// Either component may be missing; the other is still restyled.
		if (outfit != null) outfit.ChangeStyle(GUISettingss.riderStyle);
		if (paint != null) paint.ChangeStyle(GUISettingss.bikeStyle);
	}
}
