// The Game scene (LevelControl and GameGUI on "Manager", the terrains, the obstacle and bike prefabs) and the parts
// the Editor scene shares with it: "Terrains" and the track pieces.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Start and end sit 2000 units apart on x. LevelControl gets their transforms, while the
	/// Editor gives its LineTracer GameObjects at ±1800.
	/// </summary>
	static void Game()
	{
		// Clears the Editor's sky; the four skyboxes handed to TerrainControl in Terrains are the
		// only others this scene builds.
		RenderSettings.skybox = null;
		Camera camera = MainCamera(0, 0, -3000);
		camera.gameObject.AddComponent<AudioSource>().clip = Clip("Wind", 4f);
		// GameCamera replaces the Editor's CameraControl on the same kind of main camera.
		GameCamera follow = camera.gameObject.AddComponent<GameCamera>();
		follow.transitionDistance = 1500;
		follow.rotSmooth = 1;
		GameObject mainLight = Obj("Main Light", null, 0, 2000, -2000);
		// The main light above casts soft shadows, and the secondary light below fills without
		// shadows.
		mainLight.AddComponent<Light>().shadows = LightShadows.Soft;
		GameObject secondaryLight = Obj("Secondary Light", null, 0, -1000, -2000);
		secondaryLight.AddComponent<Light>();
		GameObject start = Vis("StartPoint", null, -1000, 0, 0);
		GameObject end = Vis("EndPoint", null, 1000, 0, 0);
		Terrains();
		// One firework prefab is built here and passed to Bikes as a transform.
		Transform firework = Engine.Prefab(Firework).transform;

		GameObject manager = Obj("Manager");
		LevelControl level = manager.AddComponent<LevelControl>();
		level.loadingStyle = Style("loadingStyle");
		level.startingPoint = start.transform;
		level.endPoint = end.transform;
		level.bikes = Bikes(firework);
		level.timeBeforeRestart = 3;
		level.staticObjCollector = Obj("StaticObjects").transform;
		level.staticPosts = Obj("StaticPosts").transform;
		level.dynamicObjCollector = Obj("DynamicObjects").transform;
		level.mainLight = mainLight;
		level.secondaryLight = secondaryLight;
		// Every asset under Resources/Tracks must be a TextAsset, since the cast throws otherwise.
		level.firstTracks = Array.ConvertAll(Resources.LoadAll("Tracks"), asset => (TextAsset)asset);

		GameGUI gui = manager.AddComponent<GameGUI>();
		gui.timerStyle = Style("timerStyle");
		gui.timerStyle2 = Style("timerStyle2");
		gui.trackStyle = Style("trackStyle");
		gui.messageSTyle = Style("messageStyle");
		gui.leftSkin = Skin("leftSkin");
		gui.centralSkin = Skin("centralSkin");
		gui.rightSkin = Skin("rightSkin");
		gui.aloneSkin = Skin("aloneSkin");
		gui.normalSkin = Skin("normalSkin");
		gui.windowSkin = Skin("windowSkin");
		gui.emptySkin = Skin("emptySkin");
		gui.emptySkinPS3 = Skin("emptySkinPS3");
		gui.instructionsImage = Tex("instructionsImage", 512, 256);
		gui.instructionsGamePad = Tex("instructionsGamePad", 512, 256);
		gui.playbackImgs = Texs("playback", 4, 64, 64);
		gui.stars = Texs("star", 5, 32, 32);
		gui.emptystar = Tex("emptystar", 32, 32);
		gui.halfstar = Tex("halfstar", 32, 32);
		gui.fullstar = Tex("fullstar", 32, 32);
		gui.logoMini = Tex("logoMini", 128, 64);
		gui.gothFont = new Font();
		gui.gothFont.name = "gothFont";
		Obj("Navegation").AddComponent<GUINavegation>();
	}

	// "Terrains": TerrainControl with the four terrain generators (index order of TerrainControl) and the track pieces.
	// The generators' values keep their loops sound: sideOffset >= 16 (MountainPath 21),
	// baseSideOffset >= 4 (DesertDunes 10, MountainPath 5, so that the decoration steps are not 0).
	static TerrainControl Terrains()
	{
		GameObject root = Obj("Terrains");
		TerrainControl control = root.AddComponent<TerrainControl>();
		// The prefabs are built by Goal, so their gate colliders carry the names PilotCollision
		// looks up.
		control.starterPoint = Engine.Prefab(() => Goal("StartGoal", "Start2"));
		control.enderPoint = Engine.Prefab(() => Goal("EndGoal", "End2"));
		// Four of each, one per terrain in control.terrains order.
		control.skyboxes = Mats("Skybox", 4);
		control.obstacleSounds = Clips("ObstacleHit", 4, 0.5f);
		control.imagesTerrain = Texs("TerrainImage", 4, 200, 150);
		control.obstaclesMaterials = Mats("Obstacles", 4);
		// Each obstacle material gets a 64x64 texture named after the material.
		foreach (Material m in control.obstaclesMaterials) m.mainTexture = Tex(m.name, 64, 64);
		control.postMaterials = Mats("Post", 4);
		control.birds = new GameObject[4];
		// Four separate bird prefabs, each built by Bird.
		for (int i = 0; i < 4; i++) control.birds[i] = Engine.Prefab(Bird);
		control.obstaclesTerrain = new GameObject[Kinds.Length];
		for (int i = 0; i < Kinds.Length; i++)
		{
			// The copy gives each lambda its own index; capturing i would leave every deferred
			// Piece call reading Kinds.Length.
			int index = i;
			control.obstaclesTerrain[i] = Engine.Prefab(() => Piece(index));
		}

		// One collider prefab and one PhysicMaterial are shared by all four generators.
		GameObject cubeCol = Engine.Prefab(() => Ground("TrackCollider", new Vector3(1, 25, 200)));
		PhysicMaterial ground = new PhysicMaterial("Ground");

		GameObject spring = Terrain("MountainChain", root);
		MountainChain chain = spring.AddComponent<MountainChain>();
		chain.cubeCol = cubeCol;
		chain.decorations = new Transform[] { Engine.Prefab(() => Plant("Tree")).transform, Engine.Prefab(() => Plant("Pine")).transform };
		chain.baseSideOffset = 8;
		chain.sideOffset = 20;
		chain.heightOffset = 200;
		chain.mountainWidthFactor = 1;
		chain.MeshMaterial = Mat("MountainChain");
		chain.physMaterial = ground;
		chain.maxSlope = 1.5f;
		// Only MountainChain gets a Trees container.
		chain.treesParent = Obj("Trees", spring, 0, 0, 0).transform;

		GameObject summer = Terrain("DesertDunes", root);
		DesertDunes dunes = summer.AddComponent<DesertDunes>();
		dunes.cubeCol = cubeCol;
		dunes.decorations = new Transform[] { Engine.Prefab(() => Plant("Cactus")).transform };
		dunes.baseSideOffset = 10;
		dunes.sideOffset = 20;
		dunes.lineSmoothFactor = 0;
		dunes.extensionFactor = 1;
		dunes.heightOffset = 200;
		dunes.mountainWidthFactor = 1;
		dunes.MeshMaterial = Mat("DesertDunes");
		dunes.physMaterial = ground;
		dunes.maxSlope = 1.5f;

		GameObject fall = Terrain("MountainPath", root);
		MountainPath path = fall.AddComponent<MountainPath>();
		path.cubeCol = cubeCol;
		path.decorations = new Transform[] { Engine.Prefab(() => Plant("Bush")).transform };
		path.baseSideOffset = 6;
		path.sideOffset = 25;
		path.noiseAmplitude = 0.2f;
		path.height = 300;
		path.downHeight = 200;
		path.MeshMaterial = Mat("MountainPath");
		path.physMaterial = ground;

		// WoodTrack is made with Obj, not Terrain, so it has no "Collider" child. Instead it takes
		// two materials, one for the sides and one for the deck.
		GameObject winter = Obj("WoodTrack", root, 0, 0, 0);
		WoodTrack wood = winter.AddComponent<WoodTrack>();
		wood.cubeCol = cubeCol;
		wood.cubeElement = Engine.Prefab(() =>
		{
			GameObject block = Obj("WoodBlock");
			block.tag = "TerrainObject";
			// The cube hangs half a unit below the block's origin, so the origin marks its top.
			Vis("Cube", block, 0, -0.5f, 0);
			return block;
		});
		wood.rampElement = Engine.Prefab(() =>
		{
			GameObject ramp = Vis("WoodRamp", null, 0, 0, 0);
			ramp.tag = "TerrainObject";
			return ramp;
		});
		wood.sideOffset = 20;
		wood.trackHeightOffset = 0;
		wood.minRampHeight = 40;
		wood.MeshMaterials = new Material[] { Mat("WoodSides"), Mat("WoodDeck") };
		wood.physMaterial = ground;

		// The order MountainChain, DesertDunes, MountainPath, WoodTrack is the index order that
		// TerrainControl uses.
		control.terrains = new GameObject[] { spring, summer, fall, winter };
		return control;
	}

	// a terrain generator's object, with the child "Collider" that carries the track strip's renderer
	static GameObject Terrain(string name, GameObject parent)
	{
		GameObject terrain = Obj(name, parent, 0, 0, 0);
		// The strip's material is named after the terrain; e.g. "DesertDunes" uses
		// "DesertDunesTrack".
		Obj("Collider", terrain, 0, 0, 0).AddComponent<MeshRenderer>().sharedMaterial = Mat(name + "Track");
		return terrain;
	}

	// the ground boxes the generators lay along the track (cubeCol): the pilot crashes on layer 10
	static GameObject Ground(string name, Vector3 scale)
	{
		GameObject box = Obj(name);
		box.layer = 10;
		box.tag = "TerrainObject";
		box.AddComponent<BoxCollider>();
		// A BoxCollider's default size is one unit, so the collider takes the scale; TrackCollider
		// is 1x25x200.
		box.transform.localScale = scale;
		return box;
	}

	// StartGoal / EndGoal, with the gate colliders PilotCollision knows ("...Collider" under "Start2"/"End2")
	static GameObject Goal(string name, string gate)
	{
		GameObject goal = Obj(name);
		goal.tag = "StartEnd";
		GameObject post = Vis(gate, goal, 0, 50, 0);
		// The collider name drops the "2": "Start2" gives "StartCollider" and "End2" gives
		// "EndCollider". It is 10x200x200 and sits 50 up inside the post, which is itself 50 up.
		Solid(gate.Replace("2", "") + "Collider", post, new Vector3(0, 50, 0), new Vector3(10, 200, 200));
		return goal;
	}

	static GameObject Plant(string name)
	{
		GameObject plant = Vis(name, null, 0, 0, 0);
		// The tag lets code find decorations by "Tree".
		plant.tag = "Tree";
		return plant;
	}

	static GameObject Bird()
	{
		GameObject bird = Vis("Bird", null, 0, 0, 0);
		bird.tag = "Bird";
		AudioSource song = bird.AddComponent<AudioSource>();
		// The song loops for as long as the bird exists.
		song.clip = Clip("BirdSong", 3f);
		song.loop = true;
		return bird;
	}

	static GameObject Firework()
	{
		GameObject firework = Obj("Firework");
		// FireworkControl destroys the firework after timeLimit, 3 seconds by default.
		firework.AddComponent<FireworkControl>();
		Emitter("Sparks", firework, 0, 0);
		firework.AddComponent<AudioSource>().clip = Clip("Bang", 1f);
		return firework;
	}

	// ---- track pieces: obstaclesTerrain[i] is "<Kind>-<i>" (the names the track files use)

	static readonly string[] Kinds = { "Rock", "Barrel", "Tire", "Bar", "Container", "Car", "Bus", "Mill", "Bridge", "Checkpoint", "Mine", "Explosive" };
	/// <summary>
	/// Masses and Sizes are read at the same index as Kinds, so all three must keep twelve entries
	/// in the same order.
	/// </summary>
	static readonly float[] Masses = { 5, 1, 1, 2, 10, 8, 15, 5, 3, 1, 1, 1 };
	static readonly Vector3[] Sizes = {
		new Vector3(1, 1, 1), new Vector3(0.6f, 1, 0.6f), new Vector3(1, 1, 0.4f), new Vector3(2, 0.2f, 1), new Vector3(2, 1, 1),
		new Vector3(2, 0.8f, 1), new Vector3(3, 1.2f, 1), new Vector3(1, 1, 0.5f), new Vector3(1, 0.2f, 1), new Vector3(0.2f, 2, 1),
		new Vector3(0.6f, 0.2f, 0.6f), new Vector3(0.6f, 0.6f, 0.6f) };

	// A piece as TrackElementControl expects it: a root collider for the mouse, "CubeSelect" (selection highlight),
	// "Anchor/Column1/Column" (the post shown when the piece is static), "Obstacle" (the body); a mill's blades carry
	// MillController; a bridge has "Base", two casters and its far end "Ex-Bridge_Out", joined by a BridgeBuilder.
	static GameObject Piece(int index)
	{
		// Names follow the pattern <Kind>-<index>, e.g. 7 gives "Mill-7" and 8 gives "Bridge-8".
		string kind = Kinds[index];
		GameObject root = PieceBody(kind + "-" + index, Sizes[index], Masses[index]);
		TrackElementControl control = root.AddComponent<TrackElementControl>();
		if (kind == "Mill")
		{
			// The blades sit under the body, 0.3 toward the camera on -z; hasBehaviors marks the
			// piece as having them.
			Vis("Blades", root.transform.Find("Obstacle").gameObject, 0, 0, -0.3f).AddComponent<MillController>();
			control.hasBehaviors = true;
		}
		if (kind == "Bridge")
		{
			Vis("Base", root, 0, -0.2f, 0);
			// The casters sit at each end of the base, ±0.5 units on x.
			control.casters = new Transform[] { Obj("Caster1", root, -0.5f, -0.2f, 0).transform, Obj("Caster2", root, 0.5f, -0.2f, 0).transform };
			// The far end gets the same body size and mass but a fixed name outside the
			// <Kind>-<index> pattern.
			GameObject far = PieceBody("Ex-Bridge_Out", Sizes[index], Masses[index]);
			far.transform.parent = root.transform;
			// This is set before root scaling at 323, so it becomes 80 world units (1.6 × 50).
			far.transform.localPosition = new Vector3(1.6f, 0, 0);
			Vis("Base", far, 0, -0.2f, 0);
			BridgeBuilder builder = root.AddComponent<BridgeBuilder>();
			builder.endPoint = far.transform;
			builder.plank = Engine.Prefab(() =>
			{
				GameObject plank = Vis("Plank", null, 0, 0, 0);
				plank.layer = 11;
				// Layer 11 matches the obstacle bodies.
				plank.AddComponent<BoxCollider>().size = new Vector3(52, 5, 40); // the deck, behind the ends' selection boxes
				return plank;
			});
			// The builder starts disabled.
			builder.enabled = false;
			control.isConnecting = true;
			control.circleDistanceMin = 78.6f;
			control.circleDistanceMax = 442.6f;
			control.builder = builder;
			// Both ends share the builder, casters and distance limits, so either one can drive
			// the connection.
			TrackElementControl end = far.AddComponent<TrackElementControl>();
			end.isConnecting = true;
			end.isCreated = false;
			end.circleDistanceMin = control.circleDistanceMin;
			end.circleDistanceMax = control.circleDistanceMax;
			end.casters = control.casters;
			end.builder = builder;
		}
		// One unit of Sizes becomes 50 world units; a Bus (3x1.2x1) becomes 150x60x50.
		root.transform.localScale = Vector3.one * 50;
		return root;
	}

	static GameObject PieceBody(string name, Vector3 size, float mass)
	{
		GameObject root = Obj(name);
		// The root's layer 8 carries the mouse selection box, and the body below uses layer 11.
		root.layer = 8;
		root.tag = "TrackObject";
		// A Rock's 1x1x1 body gets a 1.2 box, which is 60 units after the 50x scale.
		root.AddComponent<BoxCollider>().size = size * 1.2f; // the selection box, around the body
		// Alpha 0 leaves the highlight invisible; setting sharedMaterial.color changes the colour
		// for every renderer sharing that material.
		Vis("CubeSelect", root, 0, 0, 0).GetComponent<Renderer>().sharedMaterial.color = new Color(0.3f, 0.6f, 1f, 0f);
		// The anchor sits at the body's bottom face, half its height below the centre, with
		// Column1/Column beneath it.
		GameObject column = Vis("Column1", Vis("Anchor", root, 0, -size.y * 0.5f, 0), 0, 0, 0);
		Vis("Column", column, 0, 0, 0);
		GameObject obstacle = Solid("Obstacle", root, Vector3.zero, size);
		obstacle.layer = 11;
		Rigidbody body = obstacle.AddComponent<Rigidbody>();
		body.mass = mass;
		// The body is kinematic and gravity-free, so physics doesn't move it when it is spawned.
		body.isKinematic = true;
		body.useGravity = false;
		return root;
	}
}
