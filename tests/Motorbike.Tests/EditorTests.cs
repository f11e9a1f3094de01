// The track editor: the line drawn with the mouse (LineTracer) and the pieces set with it (TrackElementControl).
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the track editor through console commands and direct input frames, then checks the traced
/// line, the pieces' transforms and names, and the selection. World points in the editor's z = 0
/// plane are turned into GUI screen coordinates through the main camera (At, Drag), so drags and
/// clicks land on pieces and along the line. Mouse instead feeds the mouse and a pad button one
/// engine frame at a time. Every test first enters the Editor scene with StartAt, and Vec lets
/// vector asserts pass within a tolerance.
/// </summary>
public class EditorTests : GameTest
{
	// The screen point (GUI coordinates, y down) of a world point in the editor's view, as console arguments.
	static string At(float x, float y)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		// WorldToScreenPoint counts y up from the bottom, while the console takes GUI points
		// counted down from the top, so y is flipped against the 720-pixel height: screen y 500
		// becomes 220. Invariant formatting keeps the decimal point that the console's float
		// parser expects.
		return s.x.ToString(CultureInfo.InvariantCulture) + " " + (Screen.height - s.y).ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Starts from a piece's current world position, so the drag begins on the piece itself, and
	/// ends at a world target.
	/// </summary>
	static string Drag(Vector3 from, float x, float y) { return "drag " + At(from.x, from.y) + " " + At(x, y); }

	static Transform Piece(string name) { return GameObject.Find(name).transform; }

	/// <summary>
	/// ToBuiltin with object gives an object[] of the selected GameObjects, read back as names in
	/// the order the selection holds them.
	/// </summary>
	static string[] Selected() { return ((object[])GUISettingss.selectedObjects.ToBuiltin(typeof(object))).Select(o => ((GameObject)o).name).ToArray(); }

	// Holds the left button along a path of world points, rests at the end and lets go (an extra pad button held with it).
	static void Mouse(string padButton, params Vector2[] path)
	{
		// Runs path.Length + 1 frames, and the index is clamped to the last point, so the pointer
		// rests one more frame there. With one point, the button is held for two frames on the
		// same spot, and the release takes a third.
		for (int i = 0; i <= path.Length; i++)
		{
			Vector3 s = Camera.main.WorldToScreenPoint(path[System.Math.Min(i, path.Length - 1)]);
			Input.SetMousePosition(s.x, Screen.height - s.y);
			if (i == 0) Input.QueueMouseButton(0, true);
			// Queued again on every frame, because the pad stub treats only the buttons queued for
			// the new frame as held.
			if (padButton != null) InputManager.QueuePadButton(padButton);
			Engine.Frame();
		}
		// Let go only after the rest frame, so the press ends at the last point.
		Input.QueueMouseButton(0, false);
		Engine.Frame();
	}

	static Vector3[] DrawLine()
	{
		// Goes from world (-1700,-150) to (1700,300). The console's drag moves in five steps,
		// rests a frame and lets go, so the line rises from left to right.
		Run("drag " + At(-1700, -150) + " " + At(1700, 300));
		return GUISettingss.currentTrackPoints;
	}

	[Fact]
	public void DraggingTheMouseDrawsTheLineAtTheStepAndRetraceStartsAgain()
	{
		StartAt("Editor", "frames 2");
		Vector3[] line = DrawLine();
		Assert.True(GUISettingss.lineEnded);
		// The 91 points lie 40 apart in x from -1800 to 1800: point i is at -1800 + 40 i, so point
		// 90 is at 1800, where EndPoint stands.
		Assert.Equal(91, line.Length);
		for (int i = 0; i < line.Length; i++) Assert.Equal(-1800 + 40 * i, line[i].x, 2f);
		Assert.Equal(GameObject.Find("EndPoint").transform.position, line[90]);
		// The line rises: point 45, at x 0, lies above zero, and point 20, at x -1000, lies below.
		Assert.True(line[45].y > 0 && line[20].y < 0);
		// Two mesh vertices per line point: 2 × 91 = 182.
		Assert.Equal(182, GameObject.Find("LineTracer").GetComponent<MeshFilter>().mesh.vertices.Length);

		GUISettingss.retrace = true; // the editor's "retrace" button: a new line
		GUISettingss.lineEnded = false;
		Run("frames 1");
		// One frame after the retrace, the traced mesh is empty.
		Assert.Empty(GameObject.Find("LineTracer").GetComponent<MeshFilter>().mesh.vertices);
		// Drawn the other way, falling from left to right, so point 20 ends above zero and point
		// 70 below.
		Run("drag " + At(-1700, 300) + " " + At(1700, -150));
		Assert.Equal(91, GUISettingss.currentTrackPoints.Length);
		Assert.True(GUISettingss.currentTrackPoints[20].y > 0 && GUISettingss.currentTrackPoints[70].y < 0);
	}

	[Fact]
	public void ALoadedLineIsSmoothedAgainWhenTheAverageLengthChanges()
	{
		StartAt("Editor", "frames 2");
		// Kept before the scene is loaded again, so it can be set back like a saved track.
		Vector3[] saved = DrawLine();
		Application.LoadLevel("Editor");
		Run("frames 2");
		GUISettingss.currentTrackPoints = saved; // the editor's load: a saved line set back
		LineTracer tracer = GameObject.Find("LineTracer").GetComponent<LineTracer>();
		tracer.SetPoints();
		// A new average length; one frame later the loaded line has been smoothed again.
		tracer.movAvgLength = 5;
		Run("frames 1");
		Vector3[] line = GUISettingss.currentTrackPoints;
		Assert.Equal(saved.Length, line.Length);
		// Smoothing moves only y: every x stays where it was.
		for (int i = 0; i < line.Length; i++) Assert.Equal(saved[i].x, line[i].x);
		// With length 5, each y becomes the mean of the 11 points from 5 before to 5 after. For
		// point 45 that is points 40 to 50, which Skip(40).Take(11) picks out.
		Assert.Equal(saved.Skip(40).Take(11).Average(p => p.y), line[45].y, 2);
	}

	[Fact]
	public void PointsThatBreakTheRulesAreNotTaken()
	{
		StartAt("Editor", "frames 2");
		// A plain two-point path gives the reference line.
		Mouse(null, new Vector2(-1000, 200), new Vector2(-600, 300));
		Vector3[] plain = GUISettingss.currentTrackPoints;
		GUISettingss.retrace = true;
		GUISettingss.lineEnded = false;
		Run("frames 1");
		// too high, too steep, past the last point allowed before EndPoint
		Mouse(null, new Vector2(-1000, 200), new Vector2(-400, 1300), new Vector2(-900, 1000), new Vector2(-600, 300), new Vector2(1500, 800));
		// The whole array matches the plain line, so none of the rule-breaking points was added.
		Assert.Equal(plain, GUISettingss.currentTrackPoints);
	}

	[Fact]
	public void ClickingSelectsAPieceAndDraggingMovesTheSelectionTogether()
	{
		StartAt("Editor", "frames 2");
		Transform rock = Piece("Rock-0"), barrel = Piece("Barrel-1"), tire = Piece("Tire-2");
		// A click on the rock's screen point selects it alone.
		Run("clickat " + At(rock.position.x, rock.position.y));
		Assert.Equal(new[] { "Rock-0" }, Selected());
		// The CubeSelect child's alpha of 0.7 marks a selected piece; 0 marks one that is not
		// selected.
		Assert.Equal(0.7f, rock.Find("CubeSelect").GetComponent<Renderer>().material.color.a, 3);
		Mouse("B", barrel.position); // pad B held adds to the selection
		Assert.Equal(new[] { "Rock-0", "Barrel-1" }, Selected());

		// Drags from the barrel to (-1350,300), and every selected piece moves by the same offset.
		Run(Drag(barrel.position, -1350, 300));
		Assert.Equal(new Vector3(-1350, 300, 0), barrel.position, new Vec(2));
		// The rock keeps its place 300 to the left of the barrel.
		Assert.Equal(new Vector3(-1650, 300, 0), rock.position, new Vec(2));
		// The tire was not selected, so it stays exactly where it started.
		Assert.Equal(new Vector3(-1050, -800, 0), tire.position);

		Run("clickat " + At(tire.position.x, tire.position.y)); // a plain click: only that piece
		Run("frames 1");
		Assert.Equal(new[] { "Tire-2" }, Selected());
		Assert.Equal(0f, rock.Find("CubeSelect").GetComponent<Renderer>().material.color.a);
	}

	[Fact]
	public void NearTheLineAPieceSitsOnItAtTheSlope()
	{
		StartAt("Editor", "frames 2");
		Vector3[] line = DrawLine();
		Transform rock = Piece("Rock-0");
		// Dropped 5 to the right of and 100 below point 60, the rock snaps exactly onto that
		// point.
		Run(Drag(rock.position, line[60].x + 5, line[60].y - 100));
		Assert.Equal(line[60], rock.position);
		// The slope is taken across the two neighbours of point 60, which lie 80 apart in x.
		float slope = (line[61].y - line[59].y) / (line[61].x - line[59].x);
		Assert.Equal(Mathf.Atan(slope) * Mathf.Rad2Deg, rock.eulerAngles.z, 2);

		Run(Drag(rock.position, line[60].x + 5, line[60].y + 300)); // above the line: in the air, upright again
		Assert.Equal(new Vector3(line[60].x + 5, line[60].y + 300, 0), rock.position, new Vec(2));
		Assert.Equal(0f, rock.eulerAngles.z);
	}

	[Fact]
	public void InTheAirRotationSnapsByObstacleRotationAndCtrlToTheGrid()
	{
		StartAt("Editor", "frames 2");
		DrawLine();
		Transform barrel = Piece("Barrel-1"), tire = Piece("Tire-2");
		TrackElementControl control = barrel.GetComponent<TrackElementControl>();
		control.AddRotation(GUISettingss.obstacleRotation);
		Assert.Equal(337.5f, barrel.eulerAngles.z, 2);
		// AddRotation lowers the z angle by its argument: 337.5 - 15 = 322.5. The in-air drag
		// snaps that to 315, which is 7.5 away, against 15 to 337.5.
		control.AddRotation(15);
		Run(Drag(barrel.position, -1300, 600));
		Assert.Equal(315f, barrel.eulerAngles.z, 2);
		control.AddRotation(-12); // 327: 12 past 315 rounds up
		Run(Drag(barrel.position, -1300, 500));
		// 327 lies 10.5 from 337.5, so the nearer step is taken.
		Assert.Equal(337.5f, barrel.eulerAngles.z, 2);

		// With left Ctrl held, the drop snaps: -1011 becomes -1000 and 513 becomes 525, each the
		// nearest multiple of 25 (11 against 14, and 12 against 13).
		Run("hold left ctrl", Drag(tire.position, -1011, 513), "release left ctrl");
		Assert.Equal(new Vector3(-1000, 525, 0), tire.position, new Vec(0.01f));
		// Without Ctrl, the tire lands where it is dropped, within 2 units.
		Run(Drag(tire.position, -911, 513));
		Assert.Equal(new Vector3(-911, 513, 0), tire.position, new Vec(2));
	}

	[Fact]
	public void DroppingOnTheBottomToolbarDeletesTheSelection()
	{
		StartAt("Editor", "frames 2");
		// Two drags from world points at y -800 onto raw GUI points on the bottom toolbar.
		// Afterwards Rock-0 is still there, Barrel-1 is gone and nothing is selected.
		Run("drag " + At(-1650, -800) + " 297 610", "drag " + At(-1350, -800) + " 359 630");
		Assert.NotNull(GameObject.Find("Rock-0"));
		Assert.Null(GameObject.Find("Barrel-1"));
		Assert.Empty(Selected());

		// Rock-0 is clicked alone, then Tire-2 is added with pad B held.
		Mouse(null, Piece("Rock-0").position);
		Mouse("B", Piece("Tire-2").position);
		// Dragging from the tire's start point drops both selected pieces on (422,700), which
		// deletes the two; Bar-3, not selected, stays.
		Run("drag " + At(-1050, -800) + " 422 700");
		Assert.Null(GameObject.Find("Rock-0"));
		Assert.Null(GameObject.Find("Tire-2"));
		Assert.NotNull(GameObject.Find("Bar-3"));
	}

	[Fact]
	public void AMillStepsItsModeAndKeepsItInItsName()
	{
		StartAt("Editor", "frames 1");
		GameObject mill = GameObject.Find("Mill-7");
		mill.name = "Mill-7*-1"; // as loaded from a track
		MillController blades = mill.GetComponentInChildren<MillController>();
		// After 2.1 seconds the mode is -1, matching the part of the name after the star.
		Run("wait 2.1");
		Assert.Equal(-1, blades.mode);
		TrackElementControl control = mill.GetComponent<TrackElementControl>();
		// Each call steps the mode up by one and writes it back into the name after the star: -1
		// to 0, then 0 to 1.
		control.ChangeObstacleBehavior();
		Assert.Equal("Mill-7*0", mill.name);
		Assert.Equal(0, blades.mode);
		control.ChangeObstacleBehavior();
		Assert.Equal("Mill-7*1", mill.name);
		Assert.Equal(1, blades.mode);
		Quaternion before = blades.transform.localRotation;
		// In mode 1 the blades turn from frame to frame.
		Run("frames 10");
		Assert.NotEqual(before, blades.transform.localRotation);
	}

	[Fact]
	public void ABridgeKeepsItsEndsWithinTheDistancesAndRebuilds()
	{
		StartAt("Editor", "frames 2");
		Transform root = Piece("Bridge-8"), end = Piece("Ex-Bridge_Out");
		BridgeBuilder builder = root.GetComponent<BridgeBuilder>();
		// Moving the root to (0,500) detaches the far end, which then stands 78.6 away. It also
		// renames the root with the end's position and a trailing 1.
		Run(Drag(root.position, 0, 500), "frames 1");
		Assert.Null(end.parent);
		Assert.Equal(78.6f, Vector3.Distance(root.position, end.position), 2);
		Assert.Equal(Name(end.position, "1"), root.name);
		Assert.True(builder.enabled);

		Run(Drag(end.position, 1500, 500), "frames 1"); // too far: pulled back to the longest span
		// 442.6 = 26.6 + 8 × 52, the longest span, and its deck has 9 pieces.
		Assert.Equal(442.6f, Vector3.Distance(root.position, end.position), 2);
		Assert.Equal(9, root.Find("Deck").childCount);
		Run(Drag(end.position, 200, 500), "frames 1"); // between: the next 26.6 + n 52 up
		Assert.Equal(234.6f, Vector3.Distance(root.position, end.position), 2);
		// A 200 span falls between 182.6 (26.6 + 3 × 52) and 234.6, so the end moves out to 234.6
		// with n = 4, and the deck has n + 1 = 5 pieces.
		Assert.Equal(5, root.Find("Deck").childCount);
		Assert.Equal(Name(end.position, "1"), root.name);
	}

	[Fact]
	public void ALoadedBridgePlacesItsFarEndAndBuildsTheDeck()
	{
		StartAt("Editor", "frames 1");
		GameObject bridge = GameObject.Find("Bridge-8");
		bridge.name = "Bridge-8*1000*-700*0*0"; // as loaded from a track
		Run("wait 2.1");
		Transform end = GameObject.Find("Ex-Bridge_Out").transform;
		// After Bridge-8 the name gives the end's x, y and z, then a flag. Here the end goes to
		// (1000,-700,0), and with a flag of 0 the bridge is not down.
		Assert.Equal(new Vector3(1000, -700, 0), end.position);
		Assert.Null(end.parent);
		Assert.False(bridge.GetComponent<BridgeBuilder>().isDown);
		Assert.Equal(5, bridge.transform.Find("Deck").childCount);
	}

	/// <summary>
	/// Builds the root's expected name, in invariant format: Bridge-8, the end's x, y and z, and
	/// the flag, joined by stars.
	/// </summary>
	static string Name(Vector3 end, string isDown)
	{
		return "Bridge-8*" + end.x.ToString(CultureInfo.InvariantCulture) + "*" + end.y.ToString(CultureInfo.InvariantCulture) + "*" + end.z.ToString(CultureInfo.InvariantCulture) + "*" + isDown;
	}

	class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
	{
		readonly float tolerance;
		public Vec(float tolerance) { this.tolerance = tolerance; }
		/// <summary>
		/// Two vectors are equal when they lie within the tolerance of each other.
		/// </summary>
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude <= tolerance; }
		/// <summary>
		/// A constant hash sends every pair on to Equals, so only the tolerance decides.
		/// </summary>
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
