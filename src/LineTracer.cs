/*
 * Lets the user draw a line from left to right with the mouse or a pad cursor, and renders it as a
 * vertical ribbon mesh. While input is held, the line grows from its last point toward the cursor
 * in fixed X steps of minSmoothDistance, and only if IsValidPoint accepts the cursor. Releasing
 * input ends the line: the end object is bent to a legal slope and the gap up to it is filled.
 * points (LineSection objects) and tempPoints (raw positions) are pushed together, so they match
 * index for index. Once the line has ended, a coroutine smooths the heights with a moving average
 * over the raw positions and publishes them in GUISettingss.currentTrackPoints. SetPoints rebuilds
 * both lists from that array.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LineSection {
	
	public Vector3 point;
	public Vector3 upDir;
	
}

[Serializable]
[RequireComponent(typeof(MeshFilter))]
public class LineTracer : MonoBehaviour {
	
	public GameObject startingPoint;
	public GameObject endPoint;
	public float minDistance;
	public float minSmoothDistance;
	public float height;
	public Color lineColor;
	public float minAngle;
	public int movAvgLength;
	
	private float prevminSmoothDistance;
	private float prevMovAvgLength;
	private float vectAngle;
	private bool isUpPeack;
	private float angleStep;
	private Vector3 screenSpace;
	/// <summary>
	/// points carries the positions the mesh uses, which smoothing changes. tempPoints keeps the
	/// unsmoothed positions, so each new averaging length starts again from the drawn heights.
	/// </summary>
	private UnityScript.Lang.Array points;
	private UnityScript.Lang.Array tempPoints;
	private LineSection tempPoint;
	private Mesh mesh;
	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uv;
	private Vector3 tempVect;
	private Vector3 deltaV3;
	private Vector3 deltaV3a;
	private Vector3 deltaV3b;
	private Vector3 vector1;
	private Vector3 vector2;
	private float distCounter;
	private int i;
	private int j;
	private int k;
	private Vector3 subPoint;
	private float deltaM;
	private LineSection previousSection;
	private LineSection currentSection;
	private Matrix4x4 localSpaceTransform;
	private Vector3 upDir;
	private float angle;
	private Vector3 newPos;
	private int[] triangles;
	private float sma;
	private int pointIndex;
	private Vector3[] tempPointsArr;
	/// <summary>
	/// Becomes true once the pad's A button has been seen released. Pad drawing needs this, so a
	/// press held from before a reset does not start a stroke; ResetValues sets it back to false.
	/// </summary>
	private bool crossUp = false;
	
	
	public virtual void Start () {
	
		// The depth of the world origin on screen is used later as the Z for ScreenToWorldPoint,
		// so cursor positions land on the plane of the origin.
		screenSpace = Camera.main.WorldToScreenPoint(new Vector3(0,0,0));
		mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		ResetValues();
		
		StartCoroutine(SmoothCurve());
	}
	
	
	public virtual void ResetValues () {
		
		crossUp = false;
		
		prevminSmoothDistance = 0;
		prevMovAvgLength = 0;
		points = new UnityScript.Lang.Array();
		tempPoints = new UnityScript.Lang.Array();
		mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		mesh.Clear();
		tempPoint = new LineSection();
		tempPoint.point = startingPoint.transform.position;
		tempPoint.upDir = Vector3.up;
		tempPoints.Push(tempPoint.point);
		points.Push(tempPoint);
	}
	
	
	public virtual void Update () {
		
		if(GUISettingss.PS3 && !(InputManager.GetButton("A", 1))) {
			crossUp = true;
		}
		
		// The retrace flag is handled once, then cleared. It starts the line again from only the
		// starting point.
		if(GUISettingss.retrace) {
			
			ResetValues();
			
			GUISettingss.retrace = false;
			
			((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).ActivateTerrain(1000);
		}
		
		((MeshRenderer)GetComponent(typeof(MeshRenderer))).enabled = !GUISettingss.isTerrainLoaded;
		
		if(GUISettingss.isSaving || GUISettingss.isLoading || GUISettingss.isHelping || GUISettingss.isTrackOfNewVersion) return;
		
		tempPointsArr = (Vector3[])tempPoints.ToBuiltin(typeof(Vector3));
		
		// While only the start point exists, it follows the starting object's current position.
		if(tempPointsArr.Length == 1) {
			tempPointsArr[0] = startingPoint.transform.position;
		}
		
		if(GUISettingss.isLineEdit && !GUISettingss.lineEnded) {
			
			deltaM = 0;
			subPoint = Vector3.zero;
			
			if((!GUISettingss.PS3 && Input.GetKey(KeyCode.Mouse0)) || (GUISettingss.PS3 && PencilControl.navRef == 1 && crossUp 
			&& InputManager.GetButton("A", 1))) {
				
				if(GUISettingss.PS3) tempVect = PencilControl.newLoc;
				
				else tempVect = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenSpace.z));
				
				if(IsValidPoint(tempVect)) {
				
					// Each step moves minSmoothDistance along X and the matching amount along the
					// line's slope in Y. The loop runs ceil(dx / minSmoothDistance) times, so dx
					// 250 with a step of 100 adds three points and the last one lands 50 past the
					// cursor. A rightward move no bigger than one step adds nothing.
					deltaV3 = tempVect - tempPointsArr[tempPoints.length - 1];
					
					deltaM = deltaV3.y / deltaV3.x;
					
					subPoint = new Vector3(minSmoothDistance, minSmoothDistance*deltaM, 0);
					
					distCounter = 0;
					
					if(deltaV3.x > minSmoothDistance) {
						
						distCounter = deltaV3.x / minSmoothDistance;
						
						i = 0;
						
						while (i < distCounter) {
							
							tempPoint = new LineSection();
	
							tempPoint.point = tempPointsArr[tempPoints.length - 1] + subPoint;
							
							tempPoint.upDir = Vector3.up;
							
							tempPoints.Push(tempPoint.point + Vector3.zero);
					
							points.Push(tempPoint);
							
							// The array is rebuilt each step so the next point is measured from
							// the one just added.
							tempPointsArr = (Vector3[])tempPoints.ToBuiltin(typeof(Vector3));
							
							i++;
						}
					}
				}

			}
			
			else {
			
				// Releasing ends the line only if at least one point was drawn after the start.
				if(points.length > 1) {
					
					GUISettingss.lineEnded = true;
					
					GUIEditorPAD.focus = GUIEditorPAD.objLen + 3;
					
					PencilControl.navRef = 4;

					// If the last segment would lie closer than minAngle to straight up or down,
					// the end's height is changed to put it exactly at minAngle. For example, with
					// minAngle 45 and dx 300, the end is set 300 above (or below) the last point.
					angle = Vector3.Angle(endPoint.transform.position - (points[points.length - 1] as LineSection).point, Vector3.up);
					
					newPos = endPoint.transform.position;
					
					if(angle < minAngle) newPos.y = (points[points.length - 1] as LineSection).point.y + (newPos.x - (points[points.length - 1] as LineSection).point.x) / Mathf.Tan(Mathf.Deg2Rad*minAngle);
					
					else if(angle > 180 - minAngle) newPos.y = (points[points.length - 1] as LineSection).point.y - (newPos.x - (points[points.length - 1] as LineSection).point.x) / Mathf.Tan(Mathf.Deg2Rad*minAngle);
					
					endPoint.transform.position = newPos;

					deltaV3 = endPoint.transform.position - tempPointsArr[tempPoints.length - 1];
					
					deltaM = deltaV3.y / deltaV3.x;
					
					subPoint = new Vector3(minSmoothDistance, minSmoothDistance*deltaM, 0);
					
					distCounter = 0;
					
					if(deltaV3.x > minSmoothDistance) {
						
						distCounter = deltaV3.x / minSmoothDistance;
						
						i = 0;
						
						while (i < distCounter) {
							
							tempPoint = new LineSection();
	
							tempPoint.point = tempPointsArr[tempPoints.length - 1] + subPoint;
							
							tempPoint.upDir = Vector3.up;
							
							tempPoints.Push(tempPoint.point + Vector3.zero);
					
							points.Push(tempPoint);
							
							tempPointsArr = (Vector3[])tempPoints.ToBuiltin(typeof(Vector3));
							
							i++;
						}
						
					}
					
					// One block spans four fill steps.
					GUISettingss.blockSize = minSmoothDistance*4;
				
				}
			}
		}
			
		mesh.Clear();
		
		// With fewer than two points there is no segment, so the mesh stays cleared.
		if(points.length < 2) return;
		
		// A temporary point at the cursor shows the next segment as a preview. It is popped before
		// the mesh is assigned, so it is never kept.
		if(!GUISettingss.lineEnded) {
			tempPoint = new LineSection();
			
			if(GUISettingss.PS3) tempPoint.point = PencilControl.newLoc;
			
			else tempPoint.point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenSpace.z));
			
			tempPoint.upDir = Vector3.up;
			
			points.Push(tempPoint);
			
		}
		
		// Each point gives two vertices: the base and a top offset by upDir*height. They are
		// converted to local space because mesh vertices are local. U follows local X, so the
		// texture runs along the line, while V is 0 at the bottom and 1 at the top.
		vertices = new Vector3[points.length * 2];
		colors = new Color[points.length*2];
		uv = new Vector2[points.length*2];
		
		previousSection = points[0] as LineSection;
		currentSection = points[0] as LineSection;
		
		localSpaceTransform = transform.worldToLocalMatrix;
		
		(points[0] as LineSection).point = startingPoint.transform.position;
		
		if(GUISettingss.lineEnded) (points[points.length - 1] as LineSection).point = endPoint.transform.position;
		
		i = 0;
		
		while (i < points.length) {
			previousSection = currentSection;
			currentSection = (points[i] as LineSection);
			
			upDir = currentSection.upDir;
			
			vertices[i * 2 + 0] = localSpaceTransform.MultiplyPoint(currentSection.point);
			
			vertices[i * 2 + 1] = localSpaceTransform.MultiplyPoint(currentSection.point + upDir * height);
			
			uv[i * 2 + 0] = new Vector2(vertices[i * 2 + 0].x, 0);
			
			uv[i * 2 + 1] = new Vector2(vertices[i * 2 + 1].x, 1);
			
			colors[i * 2 + 0] = lineColor;
			
			colors[i * 2 + 1] = lineColor;
			
			i++;
		}
		
		// Segment i forms a quad from vertices 2i, 2i+1, 2i+2 and 2i+3, split into two triangles.
		// With three points there are 12 indices, and segment 1 uses 2,3,4 and 4,3,5.
		triangles = new int[(points.length - 1) * 2 * 3];
		
		i = 0;
		
		while (i < (triangles.Length / 6)) {
			triangles[i * 6 + 0] = i * 2;
			
			triangles[i * 6 + 1] = i * 2 + 1;
			
			triangles[i * 6 + 2] = i * 2 + 2;
			
			triangles[i * 6 + 3] = i * 2 + 2;
			
			triangles[i * 6 + 4] = i * 2 + 1;
			
			triangles[i * 6 + 5] = i * 2 + 3;
			
			i++;
		}
		
		if(!GUISettingss.lineEnded) points.Pop();
		// Vertices are assigned before triangles, because Unity checks triangle indices against
		// the vertex count that is current when they are set.
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
	}
	
	
	public virtual IEnumerator SmoothCurve () {
		while (true) {

			// The coroutine checks every frame but only smooths when the line has ended and
			// movAvgLength differs from the last length used. ResetValues sets the last length to
			// 0, and SetPoints sets it to the current length so loaded heights are not smoothed
			// again.
			if(GUISettingss.lineEnded && prevMovAvgLength != movAvgLength) {
				
				if(movAvgLength <= 0) movAvgLength = 1;
				
				sma = 0;
				
				GUISettingss.currentTrackPoints = new Vector3[points.length];
				
				tempPointsArr = (Vector3[])tempPoints.ToBuiltin(typeof(Vector3));
			
				for (j = 0; j < tempPointsArr.Length; j++) {
					// The first and last movAvgLength points keep their heights. Each other point
					// takes the mean raw height of a window of 2n+1 points; with n = 2, point 5
					// averages points 3 to 7 and divides by 5.
					if(j < movAvgLength || j >= tempPointsArr.Length - movAvgLength) sma = (points[j] as LineSection).point.y;
					
					else {
						sma = 0;
						
						for (k = j - movAvgLength; k <= j + movAvgLength; k++) {
							sma = sma + tempPointsArr[k].y;
						}
						
						sma = sma / ((movAvgLength*2)+1);
					}
					
					
					(points[j] as LineSection).point.y =  sma;
					
					GUISettingss.currentTrackPoints[j] = (points[j] as LineSection).point;
				}
				
				prevMovAvgLength = movAvgLength;
			}


			yield return null;
		}
	}
	
	/// <summary>
	/// Besides accepting or rejecting the cursor, while only the start exists this moves that point
	/// in both lists to the starting object.
	/// </summary>
	public virtual bool IsValidPoint (Vector3 newPoint ) {
		
		if(tempPoints.length == 1) {
			tempPoints[0] = startingPoint.transform.position;
			(points[0] as LineSection).point = startingPoint.transform.position;
		}
		
		// Rejects points beyond ±maxLineHeight, left of the last point, within 400 units in X of
		// either end object, nearer than minDistance, or within minAngle of vertical.
		if(newPoint.y > GUISettingss.maxLineHeight || newPoint.y < -GUISettingss.maxLineHeight) return false;
		
		if(newPoint.x < (points[points.length - 1] as LineSection).point.x) return false;
		
		if(newPoint.x > endPoint.transform.position.x - 400) return false;
		
		if(newPoint.x < startingPoint.transform.position.x + 400) return false;
		
		deltaV3 = newPoint - (points[points.length - 1] as LineSection).point;
		
		vectAngle = Vector3.Angle(deltaV3, Vector3.up);
		
		if(deltaV3.magnitude < minDistance) return false;
		
		if(vectAngle < minAngle || vectAngle > 180 - minAngle) return false;
		
		return true;
		
	}
	
	
	/// <summary>
	/// Needs a non-empty currentTrackPoints. It marks the line ended and moves both end objects
	/// onto the loaded first and last points.
	/// </summary>
	public virtual void SetPoints () {
		
		GUISettingss.lineEnded = true;
		
		points = new UnityScript.Lang.Array();
		
		tempPoints = new UnityScript.Lang.Array();
		
		prevMovAvgLength = movAvgLength;
		
		pointIndex = 0;
		
		while(pointIndex < GUISettingss.currentTrackPoints.Length) {
			
			tempPoint = new LineSection();
			
			tempPoint.point = GUISettingss.currentTrackPoints[pointIndex];
			
			tempPoint.upDir = Vector3.up;
			
			points.Push(tempPoint);
			
			tempPoints.Push(tempPoint.point);
			
			pointIndex++;
		}
		
		startingPoint.transform.position = GUISettingss.currentTrackPoints[0];
		
		endPoint.transform.position = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1];
	}
	
	
	
	public virtual void Main ()
	{
	}

}
