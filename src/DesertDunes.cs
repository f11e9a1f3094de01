/*
 * Builds a procedural dune terrain around a drawn track line. Create2DArray lays the smoothed
 * track heights into a grid, and SmoothCurve shapes the rest of the grid with parabolas and
 * fractal noise. GenerateMesh turns the grid into the terrain mesh. GenerateTrack,
 * GenerateCollider2 and GenerateCollider then derive a track strip, a skirt mesh and a chain of
 * box colliders from the same vertices. ActivateTerrain runs these steps in that order because
 * each stage reads fields the previous one fills. Init must run first to attach mesh components,
 * and DeactivateTerrain tears everything down and restores the side offsets that Create2DArray
 * scales.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Grid convention shared by every method: mountainData[row][col] is a height, rows run along the
/// track in x and columns across it in z; columns baseSideOffset..baseSideOffset+2 are the track,
/// lower columns the near slope, higher ones the far dunes, and the last three a rim.
/// </summary>
[Serializable]
public class DesertDunes : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated once per track segment in GenerateCollider; it must carry a BoxCollider,
	/// which receives physMaterial.
	/// </summary>
	public GameObject cubeCol;

	/// <summary>
	/// GenerateDecorations indexes this with Random.Range(0, Length), so it needs at least one
	/// entry whenever decorations are generated.
	/// </summary>
	public Transform[] decorations;

	/// <summary>
	/// Count of near-side columns before the three track columns; Create2DArray scales it by
	/// lineSmoothFactor and DeactivateTerrain restores it.
	/// </summary>
	public int baseSideOffset;

	/// <summary>
	/// Rows of padding added before the first and after the last track point; scaled and restored
	/// like baseSideOffset.
	/// </summary>
	public int sideOffset;

	/// <summary>
	/// Passed to Smoother.SmoothArray and used to densify the grid: each offset n becomes n + (n -
	/// 1) * lineSmoothFactor, and near-side z spacing is divided by lineSmoothFactor + 1.
	/// </summary>
	public int lineSmoothFactor;

	/// <summary>
	/// Multiplies the far-side width; Init raises values below 1 to 1, and only the value 1 selects
	/// SmoothSingle.
	/// </summary>
	public int extensionFactor;

	public float heightOffset;

	public Material MeshMaterial;

	public PhysicMaterial physMaterial;

	public float mountainWidthFactor;

	/// <summary>
	/// lacunarity, h and octaves build the FractalNoise in ActivateTerrain; offset goes to every
	/// HybridMultifractal call; scaleX and scaleY turn row and column indices into noise
	/// coordinates.
	/// </summary>
	public float lacunarity;

	public float h;

	public float octaves;

	public float offset;

	public float scaleX;

	public float scaleY;

	private GameObject collider2;

	private Vector3[] innerArray;

	/// <summary>
	/// Set from the unscaled baseSideOffset; GenerateMesh uses it to place the track columns at z =
	/// -lineWidth, 0 and +lineWidth.
	/// </summary>
	private float origBaseOffset;

	private GameObject intCubeCol;

	/// <summary>
	/// An Array of row Arrays holding boxed floats, which is why every read goes through ToString
	/// and parseFloat.
	/// </summary>
	private Array mountainData;

	private bool isActive;

	private int arrayLength;

	/// <summary>
	/// Columns before the rim; each row actually holds arrayWidth + 3 values.
	/// </summary>
	private int arrayWidth;

	/// <summary>
	/// Unscaled baseSideOffset and sideOffset, kept so DeactivateTerrain can undo the scaling done
	/// by Create2DArray.
	/// </summary>
	private int origVal1;

	private int origVal2;

	private float TerrainAmplitude;

	/// <summary>
	/// Rows at each end shaped by the falling end-cap parabolas; Init sets sideOffset - 10, but
	/// Create2DArray recomputes it as the scaled sideOffset - 15.
	/// </summary>
	private int sideDownOffset;

	private Perlin perlin;

	private FractalNoise fractal;

	private GameObject myTrackObj;

	private Transform myColliderObj;

	/// <summary>
	/// Rows trimmed from each end of the track strip and collider chain; set only in Init from the
	/// unscaled sideOffset.
	/// </summary>
	private int myColliderOffset;

	/// <summary>
	/// Column-major terrain vertices: the vertex for (row, col) is at col * arrayLength + row, and
	/// every later stage indexes it that way.
	/// </summary>
	private Vector3[] myMeshVertices;

	private Texture2D blendTexture;

	private Texture2D trackTexture;

	private bool isLoaded;

	/// <summary>
	/// True once Create2DArray has scaled the offsets.
	/// </summary>
	private bool hasChanged;

	private Array plantsArr;

	/// <summary>
	/// Plantable flags for the band off the track, indexed (col - baseSideOffset - 6) * plantRows +
	/// (row - sideDownOffset).
	/// </summary>
	private bool[] canPlant;

	/// <summary>
	/// Largest gradient, in height per unit of distance, at which a cell is still plantable.
	/// </summary>
	public float maxSlope;

	public Transform treesParent;

	/// <summary>
	/// Defaults for the noise parameters and extensionFactor; Unity's serialized values replace
	/// them when present.
	/// </summary>
	public DesertDunes()
	{
		extensionFactor = 1;
		lacunarity = 6.18f;
		h = 0.69f;
		octaves = 8.379f;
		offset = 0.75f;
		scaleX = 0.02f;
		scaleY = 0.1f;
	}

	public virtual void Init()
	{
		plantsArr = new Array();
		if (extensionFactor < 1)
		{
			extensionFactor = 1;
		}
		origVal1 = baseSideOffset;
		origVal2 = sideOffset;
		origBaseOffset = baseSideOffset + 1;
		myTrackObj = transform.Find("Collider").gameObject;
		base.gameObject.AddComponent(typeof(MeshFilter));
		base.gameObject.AddComponent("MeshRenderer");
		myTrackObj.AddComponent(typeof(MeshFilter));
		// GenerateCollider starts at row myColliderOffset - 1, so sideOffset needs to be at least
		// 16.
		sideDownOffset = sideOffset - 10;
		myColliderOffset = sideOffset - 15;
		// Written as !(x > 0) so zero and negative values both fall back to 1.
		if (!(mountainWidthFactor > 0f))
		{
			mountainWidthFactor = 1f;
		}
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
		// A new noise source each activation, and sampling adds Time.time, so each activation
		// yields different dunes.
		perlin = new Perlin();
		fractal = new FractalNoise(h, lacunarity, octaves, perlin);
		isActive = true;
		Create2DArray();
		SmoothCurve();
		GenerateMesh();
		GenerateTrack();
		GenerateCollider();
		// innerArray is only needed for the grid and GenerateMesh's x spacing, so it is dropped
		// once the meshes are built.
		innerArray = null;
	}

	public virtual void DeactivateTerrain()
	{
		if (isActive)
		{
			if (hasChanged)
			{
				// Without this the scaling would compound: sideOffset 20 with factor 2 becomes 58,
				// and a second Create2DArray would make it 58 + 57 * 2 = 172.
				sideOffset = origVal2;
				baseSideOffset = origVal1;
			}
			hasChanged = false;
			isActive = false;
			((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.Clear();
			((MeshFilter)myTrackObj.GetComponent(typeof(MeshFilter))).mesh.Clear();
			// Destroys the ColliderContainer together with every box collider under it.
			UnityEngine.Object.Destroy(myColliderObj.gameObject);
			foreach (Transform plant in plantsArr)
			{
				UnityEngine.Object.Destroy(plant.gameObject);
			}
			if (plantsArr != null)
			{
				plantsArr.Clear();
			}
			// The skirt's mesh is created with new Mesh in GenerateCollider2, so it is destroyed
			// explicitly.
			UnityEngine.Object.Destroy(((MeshFilter)collider2.GetComponent(typeof(MeshFilter))).sharedMesh);
			UnityEngine.Object.Destroy(collider2);
		}
		else
		{
			// When not active, this only prepares components, acting as initialisation before the
			// first ActivateTerrain.
			Init();
		}
	}

	public virtual void Create2DArray()
	{
		Array rows = new Array();
		// Example: sideOffset 20 with lineSmoothFactor 2 becomes 20 + 19 * 2 = 58.
		sideOffset += (sideOffset - 1) * lineSmoothFactor;
		baseSideOffset += (baseSideOffset - 1) * lineSmoothFactor;
		sideDownOffset = sideOffset - 15;
		hasChanged = true;
		innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);
		// Example: 100 smoothed points and sideOffset 58 give 216 rows; baseSideOffset 10 with
		// extensionFactor 1 gives arrayWidth 23, so each row holds 26 values.
		arrayLength = innerArray.Length + sideOffset * 2;
		arrayWidth = baseSideOffset * 2 * extensionFactor + 3;
		for (int i = 0; i < arrayLength; i++)
		{
			rows[i] = new Array();
			for (int j = 0; j < arrayWidth + 2 + 1; j++)
			{
				((Array)rows[i])[j] = 0f;
				// Padding rows copy the first or last track height across the row, the tail branch
				// starting at arrayLength - sideOffset - 2; middle row i sets only the three track
				// columns, to innerArray[i - sideOffset].y, and every other cell stays 0.
				if (i < sideOffset)
				{
					((Array)rows[i])[j] = innerArray[0].y;
				}
				else if (i >= arrayLength - sideOffset - 2)
				{
					((Array)rows[i])[j] = innerArray[innerArray.Length - 1].y;
				}
				else if (j >= baseSideOffset && j <= baseSideOffset + 2 && i >= sideOffset)
				{
					((Array)rows[i])[j] = innerArray[i - sideOffset].y;
				}
			}
		}
		mountainData = rows;
	}

	public virtual void SmoothCurve()
	{
		// extensionFactor 1 gets a noise-driven far side plus a rim; wider terrain fills an outer
		// band straight from noise.
		if (extensionFactor == 1)
		{
			SmoothSingle();
		}
		else
		{
			SmoothMore();
		}
	}

	public virtual void SmoothMore()
	{
		float delta = 0f;
		float coefficient = 0f;
		int row = 0;
		int col = 0;
		// With extensionFactor above 1, arrayWidth exceeds this, so columns
		// outerStart..arrayWidth-1 form a pure-noise band centred near -300.
		float outerStart = 2 * baseSideOffset + 3;
		for (row = 0; row < arrayLength; row++)
		{
			col = (int)outerStart;
			while (col < arrayWidth)
			{
				((Array)mountainData[row])[col] = -300f + 100f * fractal.HybridMultifractal((float)row * scaleX + Time.time, (float)col * scaleY + Time.time, offset);
				col++;
			}
		}
		for (row = sideDownOffset; row < arrayLength - sideDownOffset; row++)
		{
			for (col = 0; col < outerStart; col++)
			{
				if (col < baseSideOffset)
				{
					// The coefficient makes the curve drop by track height + maxLineHeight +
					// heightOffset over baseSideOffset columns. Example: baseSideOffset 4, track
					// 10, maxLineHeight 50, heightOffset 0 give -3.75, so column 0 gets 10 - 3.75
					// * 3.75² ≈ -42.7.
					delta = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + GUISettingss.maxLineHeight + heightOffset;
					coefficient = (0f - delta) / Mathf.Pow(baseSideOffset, 2f);
					((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + coefficient * Mathf.Pow((float)baseSideOffset - (float)col - 0.25f, 2f);
				}
				else if (col > baseSideOffset + 2)
				{
					// This parabola meets the noise value at column outerStart, where col -
					// baseSideOffset - 2 equals baseSideOffset + 1.
					delta = (0f - UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString())) + UnityBuiltins.parseFloat(((Array)mountainData[row])[(int)outerStart].ToString());
					coefficient = delta / Mathf.Pow(baseSideOffset + 1, 2f);
					((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + coefficient * Mathf.Pow((float)col - (float)baseSideOffset - 2f, 2f);
				}
			}
		}
		// End caps run after the middle rows because they start from row sideDownOffset (or
		// arrayLength - sideDownOffset - 1), already shaped above.
		for (col = 0; col < arrayWidth + 2 + 1; col++)
		{
			for (row = 0; row < sideDownOffset; row++)
			{
				// At row 0 the factor (sideDownOffset - row)² / sideDownOffset² is 1, so the
				// height lands at -(maxLineHeight + heightOffset).
				delta = UnityBuiltins.parseFloat(((Array)mountainData[sideDownOffset])[col].ToString()) + GUISettingss.maxLineHeight + heightOffset;
				coefficient = (0f - delta) / Mathf.Pow(sideDownOffset, 2f);
				((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[sideDownOffset])[col].ToString()) + coefficient * Mathf.Pow(sideDownOffset - row, 2f);
			}
		}
		for (col = 0; col < arrayWidth + 2 + 1; col++)
		{
			for (row = arrayLength - sideDownOffset; row < arrayLength; row++)
			{
				// The distance term is 0 at the cap's first row and (sideDownOffset - 1)² at the
				// last, so the tail stops just short of the full drop.
				delta = UnityBuiltins.parseFloat(((Array)mountainData[arrayLength - sideDownOffset - 1])[col].ToString()) + GUISettingss.maxLineHeight + heightOffset;
				coefficient = (0f - delta) / Mathf.Pow(sideDownOffset, 2f);
				((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[arrayLength - sideDownOffset - 1])[col].ToString()) + coefficient * Mathf.Pow((float)row - (float)arrayLength + (float)sideDownOffset, 2f);
			}
		}
	}

	public virtual void SmoothSingle()
	{
		float delta = 0f;
		float coefficient = 0f;
		int row = 0;
		int col = 0;
		float[] noise = new float[arrayLength];
		float[] smoothed = new float[arrayLength];
		for (row = 0; row < arrayLength; row++)
		{
			// The row's track height is subtracted here and added back by the far-side formula, so
			// the outer edge mostly follows a quarter of maxLineHeight plus noise.
			noise[row] = GUISettingss.maxLineHeight * 0.25f - UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + 100f * fractal.HybridMultifractal((float)row * scaleX + Time.time, (float)baseSideOffset * scaleX + Time.time, offset);
		}
		float average = 0f;
		for (row = 0; row < arrayLength; row++)
		{
			// The first and last three rows lack a full window and keep their raw value; others
			// average rows row-3..row+3.
			if (row < 3 || row >= arrayLength - 3)
			{
				average = noise[row];
			}
			else
			{
				average = 0f;
				for (int i = row - 3; i <= row + 3; i++)
				{
					average += noise[i];
				}
				average /= 7f;
			}
			smoothed[row] = average;
		}
		for (row = sideDownOffset; row < arrayLength - sideDownOffset; row++)
		{
			for (col = 0; col < arrayWidth; col++)
			{
				if (col < baseSideOffset)
				{
					delta = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + GUISettingss.maxLineHeight + heightOffset;
					coefficient = (0f - delta) / Mathf.Pow(baseSideOffset, 2f);
					((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + coefficient * Mathf.Pow((float)baseSideOffset - (float)col - 0.25f, 2f);
				}
				else if (col > baseSideOffset + 2)
				{
					// With extensionFactor 1 the last far column is 2 * baseSideOffset + 2, where
					// the squared term equals baseSideOffset², so it sits smoothed[row] above the
					// track.
					delta = smoothed[row];
					coefficient = delta / Mathf.Pow(baseSideOffset, 2f);
					((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + coefficient * Mathf.Pow((float)col - (float)baseSideOffset - 2f, 2f);
				}
			}
		}
		// Column is the outer loop, so in each cap row the columns up to baseSideOffset + 2 are
		// lowered before the far columns read column baseSideOffset.
		for (col = 0; col < arrayWidth + 2 + 1; col++)
		{
			for (row = 0; row < sideDownOffset; row++)
			{
				if (col <= baseSideOffset + 2)
				{
					delta = UnityBuiltins.parseFloat(((Array)mountainData[sideDownOffset])[col].ToString()) + GUISettingss.maxLineHeight + heightOffset;
					coefficient = (0f - delta) / Mathf.Pow(sideDownOffset, 2f);
					((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[sideDownOffset])[col].ToString()) + coefficient * Mathf.Pow(sideDownOffset - row, 2f);
					continue;
				}
				delta = smoothed[row];
				coefficient = delta / Mathf.Pow(baseSideOffset, 2f);
				((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + coefficient * Mathf.Pow((float)col - (float)baseSideOffset - 2f, 2f);
			}
		}
		for (col = 0; col < arrayWidth + 2 + 1; col++)
		{
			for (row = arrayLength - sideDownOffset; row < arrayLength; row++)
			{
				if (col <= baseSideOffset + 2)
				{
					delta = UnityBuiltins.parseFloat(((Array)mountainData[arrayLength - sideDownOffset - 1])[col].ToString()) + GUISettingss.maxLineHeight + heightOffset;
					coefficient = (0f - delta) / Mathf.Pow(sideDownOffset, 2f);
					((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[arrayLength - sideDownOffset - 1])[col].ToString()) + coefficient * Mathf.Pow((float)row - (float)arrayLength + (float)sideDownOffset, 2f);
					continue;
				}
				delta = smoothed[row];
				coefficient = delta / Mathf.Pow(baseSideOffset, 2f);
				((Array)mountainData[row])[col] = UnityBuiltins.parseFloat(((Array)mountainData[row])[baseSideOffset].ToString()) + coefficient * Mathf.Pow((float)col - (float)baseSideOffset - 2f, 2f);
			}
		}
		// The rim columns rise 150, 250 and 150 above the last far column, forming a ridge; only
		// SmoothSingle sets them.
		float rimHeight = 0f;
		for (row = 0; row < arrayLength; row++)
		{
			for (col = arrayWidth; col < arrayWidth + 2 + 1; col++)
			{
				if (col == arrayWidth)
				{
					rimHeight = UnityBuiltins.parseFloat(((Array)mountainData[row])[arrayWidth - 1].ToString()) + 150f;
					((Array)mountainData[row])[col] = rimHeight;
				}
				else if (col == arrayWidth + 1)
				{
					rimHeight = UnityBuiltins.parseFloat(((Array)mountainData[row])[arrayWidth - 1].ToString()) + 250f;
					((Array)mountainData[row])[col] = rimHeight;
				}
				else if (col == arrayWidth + 2)
				{
					rimHeight = UnityBuiltins.parseFloat(((Array)mountainData[row])[arrayWidth - 1].ToString()) + 150f;
					((Array)mountainData[row])[col] = rimHeight;
				}
			}
		}
	}

	public virtual void GenerateMesh()
	{
		Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		myMeshVertices = new Vector3[arrayLength * (arrayWidth + 2 + 1)];
		int[] triangles = new int[(arrayLength - 1) * (arrayWidth + 2 + 1 - 1) * 6];
		Vector2[] uvs = new Vector2[arrayLength * (arrayWidth + 2 + 1)];
		// The x spacing of the first two smoothed points is applied to every row, and startX
		// reaches sideOffset steps before the first point.
		float stepX = innerArray[1].x - innerArray[0].x;
		float stepZ = GUISettingss.lineWidth * mountainWidthFactor * (1f / ((float)lineSmoothFactor + 1f));
		float startX = innerArray[0].x - stepX * (float)sideOffset;
		// startZ / mountainWidthFactor is -lineWidth * origBaseOffset, the base for near and track
		// columns; far columns keep the factor.
		float startZ = (0f - mountainWidthFactor) * GUISettingss.lineWidth * origBaseOffset;
		// The band covers middle rows and columns baseSideOffset + 6..arrayWidth - 2, which is
		// arrayWidth - baseSideOffset - 7 columns.
		canPlant = new bool[(arrayLength - 2 * sideDownOffset) * (arrayWidth - baseSideOffset - 7)];
		float plantRows = arrayLength - 2 * sideDownOffset;
		int row = 0;
		int col = 0;
		for (row = 0; row < arrayLength; row++)
		{
			for (col = 0; col < arrayWidth + 2 + 1; col++)
			{
				if (col > baseSideOffset + 2)
				{
					myMeshVertices[col * arrayLength + row] = new Vector3(startX + (float)row * stepX, UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString()), startZ + (float)(col - 1) * GUISettingss.lineWidth * mountainWidthFactor);
					// The band stays off the track and the last column, so neighbours at row ± 1
					// and col ± 1 stay inside the grid.
					if (col >= baseSideOffset + 6 && col < arrayWidth - 1 && row >= sideDownOffset && row < arrayLength - sideDownOffset)
					{
						// A cell is plantable when the steepest of four one-sided gradients, two
						// along x and two across z using stepZ, is below maxSlope.
						float slope = Mathf.Abs((UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString()) - UnityBuiltins.parseFloat(((Array)mountainData[row - 1])[col].ToString())) / stepX);
						float slopeNext = Mathf.Abs((UnityBuiltins.parseFloat(((Array)mountainData[row + 1])[col].ToString()) - UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString())) / stepX);
						float slopeSide = Mathf.Abs((UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString()) - UnityBuiltins.parseFloat(((Array)mountainData[row])[col - 1].ToString())) / stepZ);
						float slopeSideNext = Mathf.Abs((UnityBuiltins.parseFloat(((Array)mountainData[row])[col + 1].ToString()) - UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString())) / stepZ);
						slope = Mathf.Max(Mathf.Max(Mathf.Max(slope, slopeNext), slopeSide), slopeSideNext);
						canPlant[(col - baseSideOffset - 6) * (int)plantRows + (row - sideDownOffset)] = slope < maxSlope;
					}
				}
				else if (col < baseSideOffset)
				{
					myMeshVertices[col * arrayLength + row] = new Vector3(startX + (float)row * stepX, UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString()), startZ / mountainWidthFactor + (float)col * GUISettingss.lineWidth * (1f / ((float)lineSmoothFactor + 1f)));
				}
				else
				{
					// The multiplier is origBaseOffset - 1, origBaseOffset and origBaseOffset + 1
					// for the three track columns, placing them at z = -lineWidth, 0 and
					// +lineWidth.
					myMeshVertices[col * arrayLength + row] = new Vector3(startX + (float)row * stepX, UnityBuiltins.parseFloat(((Array)mountainData[row])[col].ToString()), startZ / mountainWidthFactor + (float)(col - baseSideOffset + (int)origBaseOffset - 1) * GUISettingss.lineWidth);
				}
			}
		}
		int triIndex = 0;
		int triRow = 0;
		int triCol = 0;
		for (triRow = 0; triRow < arrayLength - 1; triRow++)
		{
			for (triCol = 0; triCol < arrayWidth + 2 + 1 - 1; triCol++)
			{
				// Each grid cell becomes two triangles over its four column-major corners.
				triangles[triIndex++] = triCol * arrayLength + triRow;
				triangles[triIndex++] = (triCol + 1) * arrayLength + triRow;
				triangles[triIndex++] = triCol * arrayLength + triRow + 1;
				triangles[triIndex++] = (triCol + 1) * arrayLength + triRow;
				triangles[triIndex++] = (triCol + 1) * arrayLength + triRow + 1;
				triangles[triIndex++] = triCol * arrayLength + triRow + 1;
			}
		}
		float uStep = 1f / (float)(arrayLength - 1);
		float vStep = 1f / (float)(arrayWidth + 2 + 1 - 1);
		int uvRow = 0;
		int uvCol = 0;
		for (uvRow = 0; uvRow < arrayLength; uvRow++)
		{
			for (uvCol = 0; uvCol < arrayWidth + 2 + 1; uvCol++)
			{
				uvs[uvCol * arrayLength + uvRow] = new Vector2((float)uvRow * uStep, (float)uvCol * vStep);
			}
		}
		mesh.vertices = myMeshVertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		GetComponent<Renderer>().material = MeshMaterial;
		GetComponent<Renderer>().castShadows = false;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
		// Decorations are skipped in faster-render mode and outside the scene named Game.
		if (!GUISettingss.fasterRender && Application.loadedLevelName == "Game")
		{
			GenerateDecorations();
		}
	}

	public virtual void GenerateDecorations()
	{
		Transform transform = base.transform;
		Transform plant = null;
		int row = 0;
		int col = 0;
		int plantRow = 0;
		int plantCol = 0;
		int decorationIndex = 0;
		int plantIndex = 0;
		int plantChance = 5;
		int jitter = 10;
		int rowDivisions = 6;
		int colDivisions = 6;
		// Candidates lie on a coarse grid of about six steps each way; 180 middle rows give
		// rowStep 30.
		int rowStep = (arrayLength - 2 * sideDownOffset) / rowDivisions;
		int colStep = (arrayWidth - 7 - baseSideOffset) / colDivisions;
		float plantRows = arrayLength - 2 * sideDownOffset;
		int rowCount = 0;
		int colCount = 0;
		for (row = sideDownOffset; row < arrayLength - sideDownOffset; row += rowStep)
		{
			rowCount++;
			colCount = 0;
			for (col = baseSideOffset + 6; col < arrayWidth - 1; col += colStep)
			{
				colCount++;
				decorationIndex = UnityEngine.Random.Range(0, decorations.Length);
				// Integer Random.Range excludes its maximum, so the row moves by -10..9 (0..9 near
				// the start) plus 3 on odd columns, and the column by -1 or 0.
				plantRow = row + UnityEngine.Random.Range((row - jitter <= 0) ? 0 : (-jitter), jitter) + ((col % 2 != 0) ? (jitter / 3) : 0);
				plantCol = col + UnityEngine.Random.Range((col - 1 <= 0) ? 0 : (-1), 1);
				plantIndex = (int)((plantCol - baseSideOffset - 6) * plantRows + (float)(plantRow - sideDownOffset));
				// Leaves an empty block: candidates past the fourth column in the third to fifth
				// rows.
				if (colCount > 4 && rowCount > 2 && rowCount < 6)
				{
					continue;
				}
				// Random.Range(1, 10) yields 1..9, so a plantable cell is planted with chance 4/9.
				if (plantIndex <= 0 || plantIndex >= canPlant.Length || !canPlant[plantIndex] || UnityEngine.Random.Range(1, 10) >= plantChance)
				{
					continue;
				}
				Vector3 position = myMeshVertices[plantCol * arrayLength + plantRow];
				bool tooClose = false;
				// Rejects the spot if any earlier plant lies within 500 units.
				foreach (Transform existing in plantsArr)
				{
					if (!((existing.transform.localPosition - position).magnitude >= 500f))
					{
						tooClose = true;
					}
				}
				if (!tooClose)
				{
					plant = (UnityEngine.Object.Instantiate(decorations[decorationIndex]) as Transform);
					plant.parent = transform;
					plant.localPosition = position;
					plant.localScale = Vector3.one * UnityEngine.Random.Range(30f, 50f);
					plant.localRotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
					plantsArr.Add(plant);
				}
			}
		}
		canPlant = null;
		plant = null;
		transform = null;
	}

	public virtual void GenerateTrack()
	{
		// The strip covers the three track columns minus myColliderOffset rows at each end,
		// copying terrain vertices so it lies exactly on the surface.
		int trackLength = arrayLength - myColliderOffset * 2;
		Mesh mesh = ((MeshFilter)myTrackObj.GetComponent(typeof(MeshFilter))).mesh;
		Vector3[] vertices = new Vector3[trackLength * 3];
		int[] triangles = new int[(trackLength - 1) * 2 * 6];
		Vector2[] uvs = new Vector2[trackLength * 3];
		int i = 0;
		for (i = myColliderOffset; i < arrayLength - myColliderOffset; i++)
		{
			for (int j = baseSideOffset; j < baseSideOffset + 3; j++)
			{
				vertices[(j - baseSideOffset) * trackLength + i - myColliderOffset] = myMeshVertices[j * arrayLength + i];
			}
		}
		int triIndex = 0;
		int row = 0;
		for (row = myColliderOffset; row < arrayLength - myColliderOffset - 1; row++)
		{
			for (int k = baseSideOffset; k < baseSideOffset + 3 - 1; k++)
			{
				triangles[triIndex++] = (k - baseSideOffset) * trackLength + row - myColliderOffset;
				triangles[triIndex++] = (k - baseSideOffset + 1) * trackLength + row - myColliderOffset;
				triangles[triIndex++] = (k - baseSideOffset) * trackLength + row + 1 - myColliderOffset;
				triangles[triIndex++] = (k - baseSideOffset + 1) * trackLength + row - myColliderOffset;
				triangles[triIndex++] = (k - baseSideOffset + 1) * trackLength + row + 1 - myColliderOffset;
				triangles[triIndex++] = (k - baseSideOffset) * trackLength + row + 1 - myColliderOffset;
			}
		}
		float uStep = 1f / (float)(trackLength - 1);
		// v is 0, 0.5 and 1 across the three columns.
		float vStep = 0.5f;
		int uvRow = 0;
		int l = 0;
		for (uvRow = myColliderOffset; uvRow < arrayLength - myColliderOffset; uvRow++)
		{
			for (l = baseSideOffset; l < baseSideOffset + 3; l++)
			{
				uvs[(l - baseSideOffset) * trackLength + uvRow - myColliderOffset] = new Vector2((float)(uvRow - myColliderOffset) * uStep, (float)(l - baseSideOffset) * vStep);
			}
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GenerateCollider2();
	}

	public virtual void GenerateCollider()
	{
		Vector3 start = default(Vector3);
		Vector3 end = default(Vector3);
		Vector3 segment = default(Vector3);
		float angle = default(float);
		float length = default(float);
		// Placed under this object's parent at the origin, so DeactivateTerrain can destroy all
		// boxes at once.
		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.parent = transform.parent;
		myColliderObj.position = Vector3.zero;
		for (int i = myColliderOffset - 1; i < arrayLength - myColliderOffset + 1; i++)
		{
			start = myMeshVertices[baseSideOffset * arrayLength + i];
			end = myMeshVertices[baseSideOffset * arrayLength + i + 1];
			segment = end - start;
			// Length is taken before z changes; setting z to 200 only shifts the midpoint by 100
			// and leaves the angle, from y and x, unchanged.
			length = segment.magnitude;
			segment.z = 200f;
			angle = Mathf.Rad2Deg * Mathf.Atan2(segment.y, segment.x);
			segment = start + segment * 0.5f;
			intCubeCol = (GameObject)UnityEngine.Object.Instantiate(cubeCol, segment, Quaternion.Euler(0f, 0f, angle));
			// Moves each box 12.5 units down along its own up axis.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up * 12.5f;
			intCubeCol.transform.parent = myColliderObj.transform;
			Vector3 scale = intCubeCol.transform.localScale;
			// Only x scale is set, to the segment length; y and z come from the prefab.
			scale.x = length;
			intCubeCol.transform.localScale = scale;
			((BoxCollider)intCubeCol.GetComponent(typeof(BoxCollider))).material = physMaterial;
		}
	}

	public virtual void GenerateCollider2()
	{
		// A vertical strip under the track's near edge: the top row copies column baseSideOffset
		// and the bottom row keeps that z at y = -3000.
		collider2 = new GameObject();
		collider2.transform.parent = base.transform;
		collider2.transform.localPosition = Vector3.zero;
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[arrayLength * 2];
		int[] triangles = new int[(arrayLength - 1) * 1 * 6];
		Vector2[] uvs = new Vector2[arrayLength * 2];
		int i = 0;
		int j = 0;
		for (i = 0; i < arrayLength; i++)
		{
			for (j = 0; j < 2; j++)
			{
				if (j == 0)
				{
					// x comes from column 0 of the same row, which shares its x with every column.
					vertices[i] = myMeshVertices[i];
					vertices[i].z = myMeshVertices[baseSideOffset * arrayLength + i].z;
					vertices[i].y = -3000f;
				}
				else
				{
					vertices[arrayLength + i] = myMeshVertices[baseSideOffset * arrayLength + i];
				}
			}
		}
		int triIndex = 0;
		int row = 0;
		int col = 0;
		for (row = 0; row < arrayLength - 1; row++)
		{
			for (col = 0; col < 1; col++)
			{
				triangles[triIndex++] = col * arrayLength + row;
				triangles[triIndex++] = (col + 1) * arrayLength + row;
				triangles[triIndex++] = col * arrayLength + row + 1;
				triangles[triIndex++] = (col + 1) * arrayLength + row;
				triangles[triIndex++] = (col + 1) * arrayLength + row + 1;
				triangles[triIndex++] = col * arrayLength + row + 1;
			}
		}
		float uStep = 1f / (float)(arrayLength - 1);
		float vStep = 1f;
		int uvRow = 0;
		int uvCol = 0;
		for (uvRow = 0; uvRow < arrayLength; uvRow++)
		{
			for (uvCol = 0; uvCol < 2; uvCol++)
			{
				uvs[uvCol * arrayLength + uvRow] = new Vector2((float)uvRow * uStep, (float)uvCol * vStep);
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

	public virtual void Main()
	{
	}
}
