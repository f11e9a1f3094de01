/*
 * Plain data for one placed obstacle: name, position and rotation as three floats each, scale, and
 * a dynamic flag.
 */
using System;

[Serializable]
public class TrackObstacle
{
	public string name;
	public float[] position = new float[3];
	public float[] rotation = new float[3];
	public float scale = 100f;
	public bool isDynamic;
}
