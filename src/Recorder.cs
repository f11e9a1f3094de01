/*
 * A singleton component, created on first access, records in LateUpdate one position and rotation
 * per registered transform each frame. Recording happens while GUISettingss.isPlayStarted is set
 * and the end isn't reached. It clears old frames when a run starts. StartPlayback replays the
 * frames in order, optionally looping. Flagged rigidbodies stay kinematic until StopPlayBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Replay: records the registered transforms' poses every frame of a run and plays them back.
[Serializable]
public class Recorder : MonoBehaviour
{
	[NonSerialized]
	private static Recorder instance;

	private List<Transform> recorded = new List<Transform>();
	private List<bool> kinematic = new List<bool>();
	private List<Vector3[]> positions = new List<Vector3[]>();
	private List<Quaternion[]> rotations = new List<Quaternion[]>();
	private bool isPlayback;
	private bool loop;
	private int frame;
	private bool wasPlaying;

	public static Recorder Instance {
		get {
			if (instance == null) instance = new GameObject("Recorder").AddComponent(typeof(Recorder)) as Recorder;
			return instance;
		}
	}

	public bool IsPlayback {
		get { return isPlayback; }
	}

	// isPhysical: the transform's rigidbody is made kinematic while the replay moves it.
	public void RegisterRecordedObject(Transform t, string name, bool isPhysical)
	{
		if (recorded.Contains(t)) return;
		recorded.Add(t);
		kinematic.Add(isPhysical);
		// Each stored frame has one slot per registered transform, so adding a transform discards
		// frames that would be too short.
		positions.Clear();
		rotations.Clear();
	}

	public void StartPlayback(bool loop)
	{
		// With no frames recorded, playback doesn't start.
		if (positions.Count == 0) return;
		this.loop = loop;
		frame = 0;
		isPlayback = true;
		SetKinematic(true);
	}

	public void StopPlayBack()
	{
		if (isPlayback) SetKinematic(false);
		isPlayback = false;
	}

	public virtual void LateUpdate()
	{
		if (isPlayback) {
			// Past the last frame, playback either stops and restores physics or wraps to frame 0.
			if (frame >= positions.Count) {
				if (!loop) {
					StopPlayBack();
					return;
				}
				frame = 0;
			}
			for (int i = 0; i < recorded.Count; i++)
				if (recorded[i] != null) {
					recorded[i].position = positions[frame][i];
					recorded[i].rotation = rotations[frame][i];
				}
			frame++;
			// Nothing is recorded while a replay runs.
			return;
		}
		// When isPlayStarted turns from false to true, a new recording begins.
		if (GUISettingss.isPlayStarted && !wasPlaying) {
			positions.Clear();
			rotations.Clear();
		}
		wasPlaying = GUISettingss.isPlayStarted;
		if (!GUISettingss.isPlayStarted || GUISettingss.isEndReached) return;
		Vector3[] pos = new Vector3[recorded.Count];
		Quaternion[] rot = new Quaternion[recorded.Count];
		for (int i = 0; i < recorded.Count; i++)
			if (recorded[i] != null) {
				pos[i] = recorded[i].position;
				rot[i] = recorded[i].rotation;
			}
		positions.Add(pos);
		rotations.Add(rot);
	}

	private void SetKinematic(bool on)
	{
		for (int i = 0; i < recorded.Count; i++)
			if (kinematic[i] && recorded[i] != null && recorded[i].rigidbody != null)
				recorded[i].rigidbody.isKinematic = on;
	}
}
