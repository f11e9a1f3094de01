/*
 * Builds a procedural mountain strip around a track height profile read from
 * GUISettingss.currentTrackPoints. A height grid is laid out with the track along three middle
 * columns, and the sides and ends are then shaped with ramps, fractal noise and random jitter
 * before the grid becomes the terrain mesh. The same vertex array feeds a three-column track mesh
 * on the "Collider" child, a vertical curtain mesh below the track edge, a chain of box colliders,
 * optional decoration props and an alpha track map. Init must run before ActivateTerrain, which
 * rebuilds everything in a fixed order because each step reads what the previous one wrote.
 * DeactivateTerrain tears that down again, or runs Init when nothing is active.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MountainPath : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated once per grid step by GenerateCollider; it must carry a BoxCollider,
	/// whose material is replaced with physMaterial.
	/// </summary>
	public GameObject cubeCol;

	public Transform[] decorations;

	/// <summary>
	/// Number of grid columns on each side of the three track columns, which start at index
	/// baseSideOffset; arrayWidth becomes 2 * baseSideOffset + 3.
	/// </summary>
	public int baseSideOffset;

	/// <summary>
	/// Extra grid rows before the first and after the last track point; Init derives sideDownOffset
	/// (minus 10) and myColliderOffset (minus 20) from it.
	/// </summary>
	public int sideOffset;

	/// <summary>
	/// Scale for random jitter: heights vary by up to ±100 times it, end-row x positions by ±50
	/// times it, and inner z positions by up to 80 times it toward negative z.
	/// </summary>
	public float noiseAmplitude;

	/// <summary>
	/// Extra rise added at the far side's outer edge in AddNoise.
	/// </summary>
	public float height;

	/// <summary>
	/// Depth below -maxLineHeight that the near side and the ends sink to.
	/// </summary>
	public float downHeight;

	public Material MeshMaterial;

	public PhysicMaterial physMaterial;

	/// <summary>
	/// lacunarity, h and octaves feed the FractalNoise built in ActivateTerrain.
	/// </summary>
	public float lacunarity = 6.18f;

	public float h = 0.69f;

	public float octaves = 8.379f;

	/// <summary>
	/// offset and scale are applied to every noise sample in AddNoise.
	/// </summary>
	public float offset = 0.75f;

	public float scale = 0.09f;

	/// <summary>
	/// Curtain object from GenerateCollider2; DeactivateTerrain destroys it together with its mesh.
	/// </summary>
	private GameObject collider2;

	private GameObject intCubeCol;

	/// <summary>
	/// Height grid of arrayLength rows, each an Array of arrayWidth + 3 floats, stored boxed and
	/// read back through ToString and parseFloat.
	/// </summary>
	private Array mountainData;

	/// <summary>
	/// Lets DeactivateTerrain choose between teardown and Init.
	/// </summary>
	private bool isActive;

	private int arrayLength;

	private int arrayWidth;

	/// <summary>
	/// End rows at each side that AddNoise bends down and GenerateMesh jitters in x.
	/// </summary>
	private int sideDownOffset;

	private Perlin perlin;

	private FractalNoise fractal;

	private GameObject myTrackObj;

	private Transform myColliderObj;

	/// <summary>
	/// First grid row copied into the track mesh; the same count is trimmed at the far end.
	/// </summary>
	private int myColliderOffset;

	/// <summary>
	/// Terrain vertices in column-major order: row i, column j sits at j * arrayLength + i. Every
	/// later builder indexes it with that layout.
	/// </summary>
	private Vector3[] myMeshVertices;

	private Texture2D blendTexture;

	private Texture2D trackTexture;

	private bool isLoaded;

	/// <summary>
	/// Decoration holders, kept so DeactivateTerrain can destroy them.
	/// </summary>
	private Array plantsArr;

	/// <summary>
	/// Finds the "Collider" child that GenerateTrack writes into, adds the mesh components
	/// GenerateMesh reads, and derives the two row offsets.
	/// </summary>
	public virtual void Init()
	{
		plantsArr = new Array();
		myTrackObj = transform.Find("Collider").gameObject;
		myTrackObj.AddComponent(typeof(MeshFilter));
		gameObject.AddComponent(typeof(MeshFilter));
		gameObject.AddComponent("MeshRenderer");
		// Example: sideOffset 30 gives sideDownOffset 20 and myColliderOffset 10.
		sideDownOffset = sideOffset - 10;
		myColliderOffset = sideOffset - 20;
	}

	public virtual void ActivateTerrain()
	{
		if ((bool)blendTexture)
		{
			UnityEngine.Object.Destroy(blendTexture);
		}
		if ((bool)trackTexture)
		{
			UnityEngine.Object.Destroy(trackTexture);
		}
		// Fresh noise objects pick up the current h, lacunarity and octaves.
		perlin = new Perlin();
		fractal = new FractalNoise(h, lacunarity, octaves, perlin);
		isActive = true;
		// AddNoise needs this grid, GenerateMesh turns it into myMeshVertices, GenerateTrack and
		// GenerateCollider copy those vertices, and CreateTrackmap writes into the material
		// GenerateMesh assigned.
		Create2DArray();
		AddNoise();
		GenerateMesh();
		GenerateTrack();
		GenerateCollider();
		CreateTrackmap();
	}

	/// <summary>
	/// Empties both meshes in place and destroys the textures, collider container, decoration
	/// holders and curtain object.
	/// </summary>
	public virtual void DeactivateTerrain()
	{
		if (isActive)
		{
			isActive = false;
			((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.Clear();
			((MeshFilter)myTrackObj.GetComponent(typeof(MeshFilter))).mesh.Clear();
			UnityEngine.Object.Destroy(blendTexture);
			UnityEngine.Object.Destroy(trackTexture);
			UnityEngine.Object.Destroy(myColliderObj.gameObject);
			foreach (Transform plant in plantsArr)
			{
				UnityEngine.Object.Destroy(plant.gameObject);
			}
			if (plantsArr != null)
			{
                ((System.Collections.CollectionBase)plantsArr).Clear();
			}
			UnityEngine.Object.Destroy(((MeshFilter)collider2.GetComponent(typeof(MeshFilter))).sharedMesh);
			UnityEngine.Object.Destroy(collider2);
		}
		else
		{
			// When nothing is active this runs Init, so the method doubles as first-time setup.
			Init();
		}
	}

	/// <summary>
	/// Example: 100 track points, sideOffset 30 and baseSideOffset 10 give arrayLength 160,
	/// arrayWidth 23 and 26 floats per row. Rows below 30 take the first point's height, rows from
	/// 128 on take the last point's height, and rows in between set columns 10 to 12 to point i -
	/// 30; other cells start at 0 for AddNoise.
	/// </summary>
	public virtual void Create2DArray()
	{
		Array rows = new Array();
		arrayLength = GUISettingss.currentTrackPoints.Length + sideOffset * 2;
		arrayWidth = baseSideOffset * 2 + 2 + 1;
		float startSlope = GUISettingss.currentTrackPoints[1].y - GUISettingss.currentTrackPoints[0].y;
		// Indexing Length - 5 requires at least five track points.
		float endSlope = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 4].y - GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 5].y;
		for (int i = 0; i < arrayLength; i++)
		{
			rows[i] = new Array();
			// Three overflow columns past arrayWidth, which AddNoise fills as copies of the outer
			// edge.
			for (int j = 0; j < arrayWidth + 2 + 1; j++)
			{
				(rows[i] as Array)[j] = 0f;
				if (i < sideOffset)
				{
					(rows[i] as Array)[j] = GUISettingss.currentTrackPoints[0].y;
				}
				else if (i >= arrayLength - sideOffset - 2)
				{
					(rows[i] as Array)[j] = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1].y;
				}
				else if (j == baseSideOffset || j == baseSideOffset + 1 || j == baseSideOffset + 2)
				{
                    if (i >= sideOffset)
                    {
                        (rows[i] as Array)[j] = GUISettingss.currentTrackPoints[i - sideOffset].y;
                    }
				}
			}
		}
		mountainData = rows;
	}

	/// <summary>
	/// Shapes the grid in place. In inner rows, near-side columns ramp linearly from
	/// -(maxLineHeight + downHeight) at column 0 up to the track height. The three track columns
	/// are kept. Far-side columns rise from track height to maxLineHeight + height plus 100 times a
	/// fractal sample. Both ends are then bent down.
	/// </summary>
	public virtual void AddNoise()
	{
		float delta = 0f;
		float slope = 0f;
		float halfWidth = ((float)(arrayWidth - 7) * 0.5f);
		float peakHeight = 2.5f;
		float falloff = (0f - peakHeight) / (halfWidth * halfWidth);
		float noiseValue = 0f;
		for (int i = sideDownOffset; i < arrayLength - sideDownOffset; i++)
		{
			for (int j = 0; j < arrayWidth; j++)
			{
				if (j < baseSideOffset)
				{
					// Example: track height 50, maxLineHeight 100 and downHeight 20 give delta 170
					// and slope 17 over 10 columns, so column 0 sits at -120 and column 10 would
					// reach 50, before jitter.
					delta = (UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + GUISettingss.maxLineHeight + downHeight);
					slope = delta / (float)baseSideOffset;
					(mountainData[i] as Array)[j] = (0f - GUISettingss.maxLineHeight) - downHeight + slope * (float)j + UnityEngine.Random.Range(0f - noiseAmplitude, noiseAmplitude) * 100f;
				}
                else
                {
                    if (j <= baseSideOffset + 2)
                    {
                        // Track columns keep the exact heights from Create2DArray, including the
                        // flat approach rows.
                        continue;
                    }
                    // Adding Time.time to the sample coordinates gives each activation a different
                    // far-side profile.
                    delta = GUISettingss.maxLineHeight + height - UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + 100f * fractal.HybridMultifractal((float)i * scale + Time.time, (float)j * scale + Time.time, offset);
                    // At column arrayWidth - 1 the factor j - baseSideOffset - 2 equals
                    // baseSideOffset, so that cell lands at track height plus delta.
                    slope = delta / (float)baseSideOffset;
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + slope * (float)(j - baseSideOffset - 2) + UnityEngine.Random.Range(0f - noiseAmplitude, noiseAmplitude) * 100f;
                }
			}
			delta = (UnityBuiltins.parseFloat((mountainData[i] as Array)[arrayWidth - 1].ToString()) + GUISettingss.maxLineHeight + downHeight);
			slope = delta / (float)(baseSideOffset - 4);
			// Overflow columns copy the outer edge with fresh jitter.
			for (int j = arrayWidth; j < arrayWidth + 2 + 1; j++)
			{
				(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[arrayWidth - 1].ToString()) + UnityEngine.Random.Range(0f - noiseAmplitude, noiseAmplitude) * 100f;
			}
		}
		// Rows before sideDownOffset drop quadratically from row sideDownOffset. The slope is
		// -(base + maxLineHeight + downHeight) / sideDownOffset², so row 0, at distance
		// sideDownOffset, lands at -(maxLineHeight + downHeight) before jitter.
		for (int j = 0; j < arrayWidth + 2 + 1; j++)
		{
			for (int i = 0; i < sideDownOffset; i++)
			{
				delta = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + GUISettingss.maxLineHeight + downHeight;
				slope = (0f - delta) / Mathf.Pow(sideDownOffset, 2f);
				(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + slope * Mathf.Pow(sideDownOffset - i, 2f) + UnityEngine.Random.Range(0f - noiseAmplitude, noiseAmplitude) * 100f;
			}
		}
		// Mirrors the drop from row arrayLength - sideDownOffset - 1, but distances run 0 to
		// sideDownOffset - 1, so the last row stops one step short of the full drop.
		for (int j = 0; j < arrayWidth + 2 + 1; j++)
		{
			for (int i = arrayLength - sideDownOffset; i < arrayLength; i++)
			{
				delta = UnityBuiltins.parseFloat((mountainData[arrayLength - sideDownOffset - 1] as Array)[j].ToString()) + GUISettingss.maxLineHeight + downHeight;
				slope = (0f - delta) / Mathf.Pow(sideDownOffset, 2f);
				(mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[arrayLength - sideDownOffset - 1] as Array)[j].ToString()) + slope * Mathf.Pow(i - arrayLength + sideDownOffset, 2f) + UnityEngine.Random.Range(0f - noiseAmplitude, noiseAmplitude) * 100f;
			}
		}
	}

	/// <summary>
	/// x advances by the spacing of the first two track points, starting sideOffset steps early so
	/// row sideOffset sits on the first point. The mesh therefore follows the track only when
	/// points are evenly spaced in x. startZ puts columns baseSideOffset and baseSideOffset + 1 at
	/// -0.5 and +0.5 lineWidth, centring the track on z = 0.
	/// </summary>
	public virtual void GenerateMesh()
	{
		Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		myMeshVertices = new Vector3[arrayLength * (arrayWidth + 2 + 1)];
		int[] triangles = new int[(arrayLength - 1) * (arrayWidth + 2 + 1 - 1) * 6];
		Vector2[] uvs = new Vector2[arrayLength * (arrayWidth + 2 + 1)];
		float stepX = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;
		float startX = GUISettingss.currentTrackPoints[0].x - stepX * (float)sideOffset;
		float startZ = GUISettingss.lineWidth * ((0f - 0.5f) - (float)baseSideOffset);
		for (int i = 0; i < arrayLength; i++)
		{
			for (int j = 0; j < arrayWidth + 2 + 1; j++)
			{
				// End rows get x jitter; inner rows get z jitter on every column except
				// baseSideOffset + 1.
				if (i < sideOffset - 10 || i > arrayLength - sideOffset + 9)
				{
					myMeshVertices[j * arrayLength + i] = new Vector3(startX + (float)i * stepX + UnityEngine.Random.Range(0f - noiseAmplitude, noiseAmplitude) * 50f, UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()), startZ + (float)j * GUISettingss.lineWidth);
				}
				else if (j <= baseSideOffset || j > baseSideOffset + 1)
				{
					myMeshVertices[j * arrayLength + i] = new Vector3(startX + (float)i * stepX, UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()), startZ + (float)j * GUISettingss.lineWidth + UnityEngine.Random.Range(0f - noiseAmplitude, 0f) * 80f);
				}
				else
				{
					myMeshVertices[j * arrayLength + i] = new Vector3(startX + (float)i * stepX, UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()), startZ + (float)j * GUISettingss.lineWidth);
				}
			}
		}
		int triIndex = 0;
		// Each cell between rows i, i+1 and columns j, j+1 becomes two triangles, six indices,
		// matching the triangles array size.
		for (int i = 0; i < arrayLength - 1; i++)
		{
			for (int j = 0; j < arrayWidth + 2 + 1 - 1; j++)
			{
				triangles[triIndex++] = j * arrayLength + i;
				triangles[triIndex++] = (j + 1) * arrayLength + i;
				triangles[triIndex++] = j * arrayLength + i + 1;
				triangles[triIndex++] = (j + 1) * arrayLength + i;
				triangles[triIndex++] = (j + 1) * arrayLength + i + 1;
				triangles[triIndex++] = j * arrayLength + i + 1;
			}
		}
		float uStep = 1f / (float)(arrayLength - 1);
		float vStep = 1f / (float)(arrayWidth + 2 + 1 - 1);
		for (int k = 0; k < arrayLength; k++)
		{
			for (int l = 0; l < arrayWidth + 2 + 1; l++)
			{
				uvs[l * arrayLength + k] = new Vector2((float)k * uStep, (float)l * vStep);
			}
		}
		// Vertices are assigned before triangles so the indices are in range when Unity checks
		// them.
		mesh.vertices = myMeshVertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		renderer.material = MeshMaterial;
		renderer.castShadows = false;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
		if (!GUISettingss.fasterRender && Application.loadedLevelName == "Game")
		{
			GenerateDecorations();
		}
	}

	/// <summary>
	/// Scatters props on the far-side slope. Example: arrayLength 160 and sideDownOffset 20 give
	/// rowSpacing 12. columnSpacing works out to (baseSideOffset - 1) / 4 in integer math, 2 for
	/// baseSideOffset 10. The column loop advances by it, so it relies on baseSideOffset being at
	/// least 5.
	/// </summary>
	public virtual void GenerateDecorations()
	{
		Transform root = base.transform;
        Transform plant = null;
        Transform holder = null;
		int row = 0;
		int column = 0;
		int pointRow = 0;
		int pointColumn = 0;
		int decorationIndex = 0;
		int chance = 7;
		int jitter = 5;
        UnityEngine.Vector3 forward = Vector3.zero;
        UnityEngine.Vector3 side = Vector3.zero;
		int rowDivisions = 10;
		int columnDivisions = 4;
		int rowSpacing = (arrayLength - 2 * sideDownOffset) / rowDivisions;
		int columnSpacing = (arrayWidth - baseSideOffset - 4) / columnDivisions;
		float angle = 0f;
		int rowCount = 0;
		int columnCount = 0;
		bool shifted = false;
		row = sideDownOffset + 1;
		while (row < arrayLength - sideDownOffset - 1)
		{
			rowCount++;
			columnCount = 0;
			// The first column past the track.
			column = baseSideOffset + 3;
			for (; column < arrayWidth - 1; column += columnSpacing)
			{
				columnCount++;
				decorationIndex = UnityEngine.Random.Range(0, decorations.Length);
				// Jitter of -5 to 4 rows, or 0 to 4 near the start, plus half a rowSpacing on
				// alternate placements so columns stagger.
				pointRow = row + UnityEngine.Random.Range((row - jitter <= 0) ? 0 : (-jitter), jitter) + (shifted ? (rowSpacing / 2) : 0);
				pointColumn = column;
				// Only four columns per row are used; later ones skip without flipping shifted.
				if (columnCount > 4)
				{
					continue;
				}
				forward = myMeshVertices[pointColumn * arrayLength + pointRow - 1] - myMeshVertices[pointColumn * arrayLength + pointRow];
				side = myMeshVertices[(pointColumn - 1) * arrayLength + pointRow] - myMeshVertices[pointColumn * arrayLength + pointRow];
				// Integer Random.Range(1, 10) returns 1 to 9, so six of nine values pass; only
				// rows 3 to 9 are decorated.
				if (UnityEngine.Random.Range(1, 10) < chance && rowCount > 2 && rowCount < 10)
				{
					holder = new GameObject("Decoration").transform;
					holder.parent = root;
                    plant = UnityEngine.Object.Instantiate(decorations[decorationIndex]) as UnityEngine.Transform;
					plant.parent = holder;
					plant.localPosition = Vector3.zero;
					// The holder sits on the grid vertex, moved 20 to 50 percent of the way toward
					// the previous row's vertex.
					holder.localPosition = myMeshVertices[pointColumn * arrayLength + pointRow] + forward * UnityEngine.Random.Range(0.2f, 0.5f);
					holder.localScale = Vector3.one * UnityEngine.Random.Range(30f, 60f);
					angle = Mathf.Rad2Deg * Mathf.Atan(forward.x / forward.z);
					if (!(angle >= 0f))
					{
						angle += 360f;
					}
					holder.localRotation = Quaternion.Euler(290f, 0f, 0f);
					foreach (Transform child in holder)
					{
						child.localRotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
					}
					plantsArr.Add(holder);
				}
				shifted = !shifted;
			}
			row += rowSpacing;
		}
		holder = null;
        plant = null;
		root = null;
	}

	/// <summary>
	/// Copies the three track columns into the "Collider" child's mesh, so the track carries the
	/// same jitter as the terrain. Example: arrayLength 160 and myColliderOffset 10 give 140 rows
	/// and 420 vertices. Vertices are copied untransformed, so they match only while the child sits
	/// at its parent's origin without rotation or scale.
	/// </summary>
	public virtual void GenerateTrack()
	{
		int trackLength = arrayLength - myColliderOffset * 2;
		Mesh mesh = ((MeshFilter)myTrackObj.GetComponent(typeof(MeshFilter))).mesh;
		Vector3[] vertices = new Vector3[trackLength * 3];
		int[] triangles = new int[(trackLength - 1) * 2 * 6];
		Vector2[] uvs = new Vector2[trackLength * 3];
		float stepX = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;
		for (int i = myColliderOffset; i < arrayLength - myColliderOffset; i++)
		{
			for (int j = baseSideOffset; j < baseSideOffset + 2 + 1; j++)
			{
				vertices[(j - baseSideOffset) * trackLength + i - myColliderOffset] = myMeshVertices[j * arrayLength + i];
			}
		}
		int triIndex = 0;
		for (int i = myColliderOffset; i < arrayLength - myColliderOffset - 1; i++)
		{
			for (int j = baseSideOffset; j < baseSideOffset + 2 + 1 - 1; j++)
			{
				triangles[triIndex++] = (j - baseSideOffset) * trackLength + i - myColliderOffset;
				triangles[triIndex++] = (j - baseSideOffset + 1) * trackLength + i - myColliderOffset;
				triangles[triIndex++] = (j - baseSideOffset) * trackLength + i + 1 - myColliderOffset;
				triangles[triIndex++] = (j - baseSideOffset + 1) * trackLength + i - myColliderOffset;
				triangles[triIndex++] = (j - baseSideOffset + 1) * trackLength + i + 1 - myColliderOffset;
				triangles[triIndex++] = (j - baseSideOffset) * trackLength + i + 1 - myColliderOffset;
			}
		}
		float uStep = 1f / (float)(trackLength - 1);
		// V runs 0, 0.5 and 1 across the three columns.
		float vStep = 1f / (float)(2 + 1 - 1);
		for (int k = myColliderOffset; k < arrayLength - myColliderOffset; k++)
		{
			for (int l = baseSideOffset; l < baseSideOffset + 2 + 1; l++)
			{
				uvs[(l - baseSideOffset) * trackLength + k - myColliderOffset] = new Vector2((float)(k - myColliderOffset) * uStep, (float)(l - baseSideOffset) * vStep);
			}
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GenerateCollider2();
	}

	/// <summary>
	/// Places one box per step along track edge column baseSideOffset. The container sits at world
	/// origin and vertex positions serve as world positions, so boxes match the terrain only when
	/// this object sits at the origin without rotation or scale.
	/// </summary>
	public virtual void GenerateCollider()
	{
        UnityEngine.Vector3 start = default(Vector3);
        UnityEngine.Vector3 end = default(Vector3);
        UnityEngine.Vector3 segment = default(Vector3);
		float angle = default(float);
		float length = default(float);
		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.parent = transform.parent;
		myColliderObj.position = Vector3.zero;
		for (int i = myColliderOffset - 1; i < arrayLength - myColliderOffset + 1; i++)
		{
			start = myMeshVertices[baseSideOffset * arrayLength + i];
			end = myMeshVertices[baseSideOffset * arrayLength + i + 1];
			segment = end - start;
			// Length is taken before z is overwritten, so it is the true segment length.
			length = segment.magnitude;
			// The angle uses only y and x, so this z leaves it unchanged but moves the midpoint
			// 100 units toward positive z.
			segment.z = 200f;
			angle = Mathf.Rad2Deg * Mathf.Atan2(segment.y, segment.x);
			segment = start + segment * 0.5f;
            intCubeCol = (GameObject)(UnityEngine.Object.Instantiate(cubeCol, segment, Quaternion.Euler(0f, 0f, angle)));
			// Sinks the box 12.5 units along its own up axis, perpendicular to the segment.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up * 12.5f;
			intCubeCol.transform.parent = myColliderObj.transform;
			Vector3 localScale = intCubeCol.transform.localScale;
			// Only x is stretched; the prefab's y and z scale stay.
			localScale.x = length;
			intCubeCol.transform.localScale = localScale;
			((BoxCollider)intCubeCol.GetComponent(typeof(BoxCollider))).material = physMaterial;
		}
	}

	/// <summary>
	/// Fills a 256 by 256 alpha mask from fractal noise and assigns it as _BlendMap1. It replaces
	/// the shared perlin and fractal fields with its own settings.
	/// </summary>
	public virtual void CreateFirstBlendmap()
	{
		blendTexture = new Texture2D(256, 256);
		float time = 0f;
		float lacunarity = 6.28f;
		float gain = 0.58f;
		float octaves = 8.319f;
		float offset = 1.04f;
		float blendScale = 0.09f;
		perlin = new Perlin();
		float noise = 0f;
		fractal = new FractalNoise(gain, lacunarity, octaves, perlin);
		for (int i = 0; i < 256; i++)
		{
			for (int j = 0; j < 256; j++)
			{
				// Time.deltaTime does not change within a frame, so every pixel gets the same
				// shift.
				time = Time.deltaTime;
				noise = fractal.HybridMultifractal((float)i * blendScale + time * 0.6f, (float)j * blendScale + time * 0.6f, offset);
                // Values below 0.3 become 0 and above 0.6 become 1; the band between keeps its
                // noise value, giving soft edges.
                if (!(noise >= 0.3f))
                {
                    noise = 0f;
                }
                if (!(noise <= 0.6f))
                {
                    noise = 1f;
                }
                Color value = new Color(1f, 1f, 1f, noise);
                blendTexture.SetPixel(i, j, value);
			}
		}
		blendTexture.Apply();
		renderer.material.SetTexture("_BlendMap1", blendTexture);
	}

	public virtual void CreateTrackmap()
	{
		// The mask is arrayLength by arrayWidth + 2, with alpha 0 in columns baseSideOffset and
		// baseSideOffset + 1 and 1 elsewhere.
		trackTexture = new Texture2D(arrayLength, arrayWidth + 2);
		float alpha = 0f;
		for (int i = 0; i < arrayLength; i++)
		{
			for (int j = 0; j < arrayWidth + 2; j++)
			{
				alpha = 1f;
				if (j == baseSideOffset || j == baseSideOffset + 1)
				{
					alpha = 0f;
				}
				Color value = new Color(1f, 1f, 1f, alpha);
				trackTexture.SetPixel(i, j, value);
			}
		}
		trackTexture.Apply();
		renderer.material.SetTexture("_TrackMap", trackTexture);
	}

	/// <summary>
	/// Builds a vertical curtain under the track edge as a child at local origin. The top row
	/// copies column baseSideOffset, and the bottom row takes x from column 0, z from the track
	/// edge and y fixed at -3000. Column 0 shares the edge's x except in the jittered end rows.
	/// </summary>
	public virtual void GenerateCollider2()
	{
		collider2 = new GameObject();
		collider2.transform.parent = transform;
		collider2.transform.localPosition = Vector3.zero;
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[arrayLength * 2];
		int[] triangles = new int[(arrayLength - 1) * 1 * 6];
		Vector2[] uvs = new Vector2[arrayLength * 2];
		int point = 0;
		int side = 0;
		for (point = 0; point < arrayLength; point++)
		{
			for (side = 0; side < 2; side++)
			{
				if (side == 0)
				{
					vertices[point] = myMeshVertices[point];
					vertices[point].z = myMeshVertices[baseSideOffset * arrayLength + point].z;
					vertices[point].y = -3000f;
				}
				else
				{
					vertices[arrayLength + point] = myMeshVertices[baseSideOffset * arrayLength + point];
				}
			}
		}
		int triIndex = 0;
		point = 0;
		int strip = 0;
		// One strip of quads between bottom and top rows, two triangles each.
		for (point = 0; point < arrayLength - 1; point++)
		{
			for (strip = 0; strip < 1; strip++)
			{
				triangles[triIndex++] = strip * arrayLength + point;
				triangles[triIndex++] = (strip + 1) * arrayLength + point;
				triangles[triIndex++] = strip * arrayLength + point + 1;
				triangles[triIndex++] = (strip + 1) * arrayLength + point;
				triangles[triIndex++] = (strip + 1) * arrayLength + point + 1;
				triangles[triIndex++] = strip * arrayLength + point + 1;
			}
		}
		float uStep = 1f / (float)(arrayLength - 1);
		float vStep = 1f;
		int column = 0;
		int row = 0;
		for (column = 0; column < arrayLength; column++)
		{
			for (row = 0; row < 2; row++)
			{
				uvs[row * arrayLength + column] = new Vector2((float)column * uStep, (float)row * vStep);
			}
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		((MeshFilter)collider2.AddComponent(typeof(MeshFilter))).mesh = mesh;
		MeshRenderer meshRenderer = (MeshRenderer)collider2.AddComponent(typeof(MeshRenderer));
		meshRenderer.material = MeshMaterial;
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
	}
}
