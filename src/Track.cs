/*
 * Loading reads a .trk file from the Original, Online or Custom folder under
 * persistentDataPath/Tracks, picked by the type each wrapper passes, or parses the bytes given to
 * the constructor. Saving writes the fields back through ToBytes in the same format. The offline
 * and online wrappers both use the Online folder. Parse works on locals and assigns the fields
 * only after the whole text checks out, so a failed load leaves the track as it was.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// A track: its line, terrain, obstacles, best time and image. File format: `key=value` lines: `name=`, `author=`, `terrain=` (0-3), `best=`,
// one `point=x y z` a line (at least 8), `obstacle=` name TAB x TAB y TAB z TAB rx TAB ry TAB rz TAB scale TAB 0|1 (dynamic), `image=` (base64 PNG, may be empty).
[Serializable]
public class Track
{
	public const int ORIGINAL_TYPE = 0;
	public const int ONLINE_TYPE = 1;
	public const int CUSTOM_TYPE = 2;

	public string trackName;
	public int trackType;
	public string author = string.Empty;
	public int terrainIndex;
	public float bestTime = 6000f;
	public Vector3[] trackLine = new Vector3[0];
	public byte[] imageData = new byte[0];
	private TrackObstacle[] obstacles = new TrackObstacle[0];
	private byte[] data;

	public Track()
	{
	}

	public Track(string name, int type)
	{
		trackName = name;
		trackType = type;
	}

	public Track(string name, byte[] data)
	{
		trackName = name;
		this.data = data;
	}

	public TrackObstacle[] GetObstaclesArray()
	{
		return obstacles;
	}

	public bool LoadOnlineTrack()
	{
		return Parse(data);
	}

	public bool LoadTrack()
	{
		return LoadFrom(ORIGINAL_TYPE);
	}

	public bool LoadOfflineTrack()
	{
		return LoadFrom(ONLINE_TYPE);
	}

	public bool LoadCustomTrack()
	{
		return LoadFrom(CUSTOM_TYPE);
	}

	public bool SaveTrack()
	{
		return SaveTo(ORIGINAL_TYPE);
	}

	public bool SaveOnlineTrack()
	{
		return SaveTo(ONLINE_TYPE);
	}

	public bool SaveCustomTrack()
	{
		return SaveTo(CUSTOM_TYPE);
	}

	public string GetOfflineDirectoryPath()
	{
		return GetDirectoryPath(ONLINE_TYPE);
	}

	public static string GetDirectoryPath(int type)
	{
		// Any type other than 0 or 1 maps to Custom; CreateDirectory makes the folder on every
		// call and does nothing if it already exists.
		string folder = type == ORIGINAL_TYPE ? "Original" : (type == ONLINE_TYPE ? "Online" : "Custom");
		string path = Path.Combine(Path.Combine(Application.persistentDataPath, "Tracks"), folder);
		Directory.CreateDirectory(path);
		return path;
	}

	private bool LoadFrom(int type)
	{
		// A track without a name fails before touching the disk.
		if (string.IsNullOrEmpty(trackName)) return false;
		string file = Path.Combine(GetDirectoryPath(type), trackName + ".trk");
		if (!File.Exists(file)) return false;
		try {
			data = File.ReadAllBytes(file);
		}
		catch (IOException) {
			return false;
		}
		return Parse(data);
	}

	private bool SaveTo(int type)
	{
		if (string.IsNullOrEmpty(trackName)) return false;
		try {
			File.WriteAllBytes(Path.Combine(GetDirectoryPath(type), trackName + ".trk"), ToBytes());
		}
		catch (IOException) {
			return false;
		}
		return true;
	}

	private bool Parse(byte[] bytes)
	{
		// A Track built without bytes has data null, so LoadOnlineTrack returns false.
		if (bytes == null) return false;
		CultureInfo inv = CultureInfo.InvariantCulture;
		string fileName = null;
		string fileAuthor = string.Empty;
		int terrain = 0;
		float best = 6000f;
		byte[] image = new byte[0];
		List<Vector3> points = new List<Vector3>();
		List<TrackObstacle> obs = new List<TrackObstacle>();
		try {
			foreach (string raw in Encoding.UTF8.GetString(bytes).Split('\n')) {
				// Trimming '\r' lets files with CRLF line ends parse; lines without '=' are
				// skipped.
				string line = raw.TrimEnd('\r');
				int eq = line.IndexOf('=');
				if (eq < 0) continue;
				// Encoding.UTF8.GetString keeps a leading byte-order mark as U+FEFF, which would
				// otherwise spoil the first key.
				string key = line.Substring(0, eq).Trim().TrimStart('\uFEFF');
				// Only the first '=' splits, so the '=' padding of a base64 image stays in the
				// value.
				string value = line.Substring(eq + 1);
				// Unknown keys are ignored; a repeated single key keeps its last value, while
				// point and obstacle lines add up in order.
				if (key == "name") fileName = value.Trim();
				else if (key == "author") fileAuthor = value.Trim();
				else if (key == "terrain") terrain = int.Parse(value.Trim(), inv);
				else if (key == "best") best = float.Parse(value.Trim(), inv);
				else if (key == "image") image = Convert.FromBase64String(value.Trim());
				else if (key == "point") {
					// A point with fewer than three numbers ends in IndexOutOfRangeException and a
					// false result; extra numbers are ignored.
					string[] p = value.Trim().Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
					points.Add(new Vector3(float.Parse(p[0], inv), float.Parse(p[1], inv), float.Parse(p[2], inv)));
				}
				else if (key == "obstacle") {
					// The obstacle fields are not trimmed, except the dynamic flag, where only 1
					// counts as dynamic.
					string[] f = value.Split('\t');
					if (f.Length < 9) return false;
					TrackObstacle o = new TrackObstacle();
					o.name = f[0];
					for (int i = 0; i < 3; i++) {
						o.position[i] = float.Parse(f[1 + i], inv);
						o.rotation[i] = float.Parse(f[4 + i], inv);
					}
					o.scale = float.Parse(f[7], inv);
					o.isDynamic = f[8].Trim() == "1";
					obs.Add(o);
				}
			}
		}
		catch (FormatException) {
			return false;
		}
		catch (OverflowException) {
			return false;
		}
		catch (IndexOutOfRangeException) {
			return false;
		}
		// A bad base64 image throws FormatException and fails too; the point count and terrain
		// range are checked only here, after every line.
		if (points.Count < 8 || terrain < 0 || terrain > 3) return false;
		// The file's name is taken only when the track has none yet.
		if (string.IsNullOrEmpty(trackName)) trackName = fileName;
		author = fileAuthor;
		terrainIndex = terrain;
		bestTime = best;
		if (image.Length == 0) { // a blank thumbnail when the track has none
			Texture2D blank = new Texture2D(200, 150);
			image = blank.EncodeToPNG();
			UnityEngine.Object.Destroy(blank);
		}
		imageData = image;
		trackLine = points.ToArray();
		obstacles = obs.ToArray();
		return true;
	}

	private byte[] ToBytes()
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		StringBuilder sb = new StringBuilder();
		sb.Append("name=").Append(trackName).Append('\n');
		sb.Append("author=").Append(author).Append('\n');
		sb.Append("terrain=").Append(terrainIndex.ToString(inv)).Append('\n');
		sb.Append("best=").Append(bestTime.ToString(inv)).Append('\n');
		foreach (Vector3 p in trackLine)
			sb.Append("point=").Append(p.x.ToString(inv)).Append(' ').Append(p.y.ToString(inv)).Append(' ').Append(p.z.ToString(inv)).Append('\n');
		foreach (TrackObstacle o in obstacles) {
			sb.Append("obstacle=").Append(o.name);
			for (int i = 0; i < 3; i++) sb.Append('\t').Append(o.position[i].ToString(inv));
			for (int i = 0; i < 3; i++) sb.Append('\t').Append(o.rotation[i].ToString(inv));
			sb.Append('\t').Append(o.scale.ToString(inv)).Append('\t').Append(o.isDynamic ? "1" : "0").Append('\n');
		}
		// A null imageData writes an empty image=, which Parse turns into a blank 200 by 150 PNG
		// on the next load.
		sb.Append("image=").Append(imageData == null ? string.Empty : Convert.ToBase64String(imageData)).Append('\n');
		// UTF8Encoding(false) writes no byte-order mark.
		return new UTF8Encoding(false).GetBytes(sb.ToString());
	}
}
