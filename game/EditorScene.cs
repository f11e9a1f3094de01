// The Editor scene: LineTracer (draw the track line from StartPoint to EndPoint), the free camera (CameraControl),
// "Terrains", the tab bar, and one piece of each kind laid out below the line (a mill and a bridge among them).
using System;
using UnityEngine;

public static partial class Scenes
{
	static void Editor()
	{
		// the editor's own start-up state (its driver, GUIEditor, is not in the sources): nothing playing, an empty
		// selection and no line yet
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isEndReached = false;
		GUISettingss.isOnReplay = false;
		GUISettingss.isLoading = false;
		GUISettingss.isSaving = false;
		GUISettingss.isHelping = false;
		GUISettingss.isTrackOfNewVersion = false;
		GUISettingss.isTerrainLoaded = false;
		GUISettingss.isLineEdit = true;
		GUISettingss.lineEnded = false;
		GUISettingss.retrace = false;
		GUISettingss.selectedObjects = new UnityScript.Lang.Array();
		GUISettingss.currentTrackPoints = new Vector3[0];
		GUISettingss.currentTotalWeight = 0;

		RenderSettings.skybox = Mat("EditorSky");
		MainCamera(0, 0, -3000).gameObject.AddComponent<CameraControl>();
		Obj("Main Light", null, 0, 2000, -2000).AddComponent<Light>();
		GameObject start = Vis("StartPoint", null, -1800, 0, 0);
		GameObject end = Vis("EndPoint", null, 1800, 0, 0);
		Terrains();

		GameObject line = Obj("LineTracer");
		line.AddComponent<MeshFilter>();
		line.AddComponent<MeshRenderer>().sharedMaterial = Mat("TrackLine");
		LineTracer tracer = line.AddComponent<LineTracer>();
		tracer.startingPoint = start;
		tracer.endPoint = end;
		tracer.minDistance = 20;
		tracer.minSmoothDistance = 40;
		tracer.height = 60;
		tracer.lineColor = new Color(1f, 0.8f, 0.2f, 1f);
		tracer.minAngle = 20;
		tracer.movAvgLength = 3;

		for (int i = 0; i < Kinds.Length; i++)
		{
			GameObject piece = Piece(i);
			piece.transform.position = new Vector3(-1650 + 300 * i, -800, 0);
			foreach (TrackElementControl control in piece.GetComponentsInChildren<TrackElementControl>()) control.isCreated = false;
		}
		Obj("Navegation").AddComponent<GUINavegation>();
	}
}
