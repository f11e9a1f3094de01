/*
 * Builds a wooden track from GUISettingss.currentTrackPoints. It makes a five-column height table
 * per x step, extrudes that into a two-submesh mesh across the track width, lines the top edge
 * with box colliders and stacks support cubes and ramps beneath. ActivateTerrain runs these stages
 * in order, each reading state left by the one before: mountainData, arrayLength and MeshVertices.
 * DeactivateTerrain clears the meshes when the track is active and otherwise does the Init that
 * creates the components. Heights are kept in UnityScript Arrays and read back through ToString
 * and parseFloat.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WoodTrack : MonoBehaviour
{
    /// <summary>
    /// Adds the components that GenerateMesh and DeactivateTerrain fetch. Also creates a Supports
    /// child at local zero, which holds the pillar and ramp instances and can carry their merged
    /// mesh.
    /// </summary>
    public virtual void Init()
    {
        gameObject.AddComponent(typeof(MeshFilter));
        gameObject.AddComponent("MeshRenderer");
        gameObject.AddComponent(typeof(MeshCollider));
        supports = new GameObject("Supports");
        supports.transform.parent = transform;
        supports.transform.localPosition = UnityEngine.Vector3.zero;
        supports.AddComponent(typeof(MeshFilter));
        supports.AddComponent("MeshRenderer");
    }
    /// <summary>
    /// GenerateMesh needs the table from Create2DArray and PrepareTrack, and AddTrackPillars reads
    /// that same table and the padded arrayLength, so this order is required.
    /// </summary>
    public virtual void ActivateTerrain()
    {
        isActive = true;
        Create2DArray();
        PrepareTrack();
        GenerateMesh();
        AddTrackPillars();
    }
    /// <summary>
    /// When the track was never activated, this branch is the initialization path, so a deactivate
    /// call must come before the first ActivateTerrain.
    /// </summary>
    public virtual void DeactivateTerrain()
    {
        if (isActive)
        {
            isActive = false;
            ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.Clear();
            ((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh.Clear();
            ((MeshCollider)gameObject.GetComponent(typeof(MeshCollider))).sharedMesh = null;
            GameObject[] cList = GameObject.FindGameObjectsWithTag("TerrainObject");
            for (int i = 0; i < cList.Length; i++)
            {
                Destroy(cList[i]);
            }
        }
        else
        {
            Init();
        }
    }
    public virtual void Create2DArray()
    {
        UnityScript.Lang.Array meshArray = new UnityScript.Lang.Array();
        // Pads the track with sideOffset rows at each end, rounds up to a multiple of 4 and adds
        // one, so arrayLength - 1 is divisible by 4. Example: 20 points with sideOffset 3 give 26;
        // 26 % 4 = 2, so arrayOffset becomes 2, then 3, and arrayLength is 29.
        arrayLength = GUISettingss.currentTrackPoints.Length + sideOffset * 2;
        arrayOffset = arrayLength % 4;
        if (arrayOffset > 0)
        {
            arrayOffset = 4 - arrayOffset;
        }
        arrayLength += (arrayOffset += 1);
        arrayWidth = 5;
        int i = 0;
        while (i < arrayLength)
        {
            meshArray[i] = new UnityScript.Lang.Array();
            int j = 0;
            while (j < arrayWidth)
            {
                ((UnityScript.Lang.Array)meshArray[i])[j] = 0f;
                // Leading pad rows repeat the first point's height in all five columns. Rows from
                // arrayLength - sideOffset - arrayOffset - 1 onward repeat the last point's
                // height; in the example these are rows 0 to 2 and 22 to 28. Middle rows copy
                // point i - sideOffset into columns 1 and 2 and leave the rest at 0 for
                // PrepareTrack.
                if (i < sideOffset)
                {
                    ((UnityScript.Lang.Array)meshArray[i])[j] = GUISettingss.currentTrackPoints[0].y;
                }
                else if (i >= ((arrayLength - sideOffset) - arrayOffset) - 1)
                {
                    ((UnityScript.Lang.Array)meshArray[i])[j] = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1].y;
                }
                else if (j == 1 || j == 2)
                {
                    if (i >= sideOffset)
                    {
                        ((UnityScript.Lang.Array)meshArray[i])[j] = GUISettingss.currentTrackPoints[i - sideOffset].y;
                    }
                }
                j++;
            }
            i++;
        }
        mountainData = meshArray;
    }
    /// <summary>
    /// Fills the derived columns: columns 0 and 3 lie 20 units below columns 1 and 2, and column 4
    /// repeats column 1's height.
    /// </summary>
    public virtual void PrepareTrack()
    {
        int i = 0;
        while (i < arrayLength)
        {
            ((UnityScript.Lang.Array)mountainData[i])[0] = (UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[1].ToString()) - 20);
            ((UnityScript.Lang.Array)mountainData[i])[3] = (UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[2].ToString()) - 20);
            ((UnityScript.Lang.Array)mountainData[i])[4] = UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[1].ToString());
            i++;
        }
    }
    public virtual void GenerateMesh()
    {
        UnityEngine.Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
        MeshVertices = new UnityEngine.Vector3[arrayLength * arrayWidth];
        int[] meshTriangles0 = new int[((arrayLength - 1) * (arrayWidth - 1)) * 3];
        int[] meshTriangles1 = new int[((arrayLength - 1) * (arrayWidth - 1)) * 3];
        UnityEngine.Vector2[] meshUVs = new UnityEngine.Vector2[arrayLength * arrayWidth];
        // Uses the first spacing for every row, so this needs at least two points spaced evenly in
        // x. The mesh starts sideOffset gaps before the first point.
        float gap = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;
        float x = GUISettingss.currentTrackPoints[0].x - gap * sideOffset;
        float z = GUISettingss.lineWidth * -1;
        int i = 0;
        while (i < arrayLength)
        {
            for (int j = 0; j < arrayWidth; j++)
            {
                // Vertices are stored column by column at index j * arrayLength + i. Columns 0, 1
                // and 4 sit at z = -lineWidth, and columns 2 and 3 sit at z = +lineWidth.
                if (j < 2 || j == 4)
                {
                    MeshVertices[(j * arrayLength) + i] = new UnityEngine.Vector3(x + i * gap, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[j].ToString()), z);
                }
                else
                {
                    MeshVertices[(j * arrayLength) + i] = new UnityEngine.Vector3(x + i * gap, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[j].ToString()), z + (GUISettingss.lineWidth * 2));
                }
            }
            i++;
        }
        int triIndex0 = 0;
        int triIndex1 = 0;
        for (int r = 0; r < (arrayLength - 1); r++)
        {
            for (int c = 0; c < (arrayWidth - 1); c++)
            {
                // Each quad between columns c and c+1 becomes two triangles. Strips 0-1 and 2-3 go
                // to submesh 0, and strips 1-2 and 3-4 go to submesh 1. Each submesh thus gets 2
                // strips of 6 indices per row step, which exactly fills the 12 * (arrayLength - 1)
                // entries allocated.
                if (c % 2 == 0)
                {
                    meshTriangles0[triIndex0++] = (c * arrayLength) + r;
                    meshTriangles0[triIndex0++] = ((c + 1) * arrayLength) + r;
                    meshTriangles0[triIndex0++] = (c * arrayLength) + r + 1;
                    meshTriangles0[triIndex0++] = ((c + 1) * arrayLength) + r;
                    meshTriangles0[triIndex0++] = ((c + 1) * arrayLength) + r + 1;
                    meshTriangles0[triIndex0++] = (c * arrayLength) + r + 1;
                }
                else
                {
                    meshTriangles1[triIndex1++] = (c * arrayLength) + r;
                    meshTriangles1[triIndex1++] = ((c + 1) * arrayLength) + r;
                    meshTriangles1[triIndex1++] = (c * arrayLength) + r + 1;
                    meshTriangles1[triIndex1++] = ((c + 1) * arrayLength) + r;
                    meshTriangles1[triIndex1++] = ((c + 1) * arrayLength) + r + 1;
                    meshTriangles1[triIndex1++] = (c * arrayLength) + r + 1;
                }
            }
        }
        float scaleU = 1f / (arrayLength - 1);
        float scaleV = 1f / (arrayWidth - 1);
        for (int u = 0; u < arrayLength; u++)
        {
            for (int v = 0; v < arrayWidth; v++)
            {
                meshUVs[(v * arrayLength) + u] = new UnityEngine.Vector2(u * scaleU, v * scaleV);
            }
        }
        // Vertices are assigned before the triangle lists so that every index refers to an
        // existing vertex, and subMeshCount is set to 2 before submesh 1 is filled.
        mesh.vertices = MeshVertices;
        renderer.materials = MeshMaterials;
        renderer.castShadows = false;
        mesh.subMeshCount = 2;
        mesh.SetTriangles(meshTriangles0, 0);
        mesh.SetTriangles(meshTriangles1, 1);
        mesh.uv = meshUVs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        GenerateCollider();
    }
    /// <summary>
    /// Places one cubeCol box per segment along column 1 (the near top edge), rotated about z to
    /// match the segment's slope and stretched in x to its length. Each call makes a new
    /// ColliderContainer under this object's parent.
    /// </summary>
    public virtual void GenerateCollider()
    {
        UnityEngine.Vector3 vertex0 = default(UnityEngine.Vector3);
        UnityEngine.Vector3 vertex1 = default(UnityEngine.Vector3);
        UnityEngine.Vector3 direction = default(UnityEngine.Vector3);
        float offsetAngle = 0;
        float lineMag = 0;
        myColliderObj = new GameObject("ColliderContainer").transform;
        myColliderObj.parent = transform.parent;
        myColliderObj.position = UnityEngine.Vector3.zero;
        for (int i = 0; i < (arrayLength - 1); i++)
        {
            vertex0 = MeshVertices[arrayLength + i];
            vertex1 = MeshVertices[arrayLength + i + 1];
            direction = vertex1 - vertex0;
            lineMag = direction.magnitude;
            // The length is taken before z is overwritten, and the 200 moves the centre 100 units
            // in z. Example: a segment from (0, 10) to (4, 13) gives length 5, an angle of about
            // 36.87 degrees and a centre at (2, 11.5).
            direction.z = 200f;
            offsetAngle = Mathf.Rad2Deg * Mathf.Atan2(direction.y, direction.x);
            direction = vertex0 + (direction * 0.5f);
            intCubeCol = (GameObject)UnityEngine.Object.Instantiate(cubeCol, direction, Quaternion.Euler(0, 0, offsetAngle));
            // Shifts the box 12.5 units along its own rotated down axis, which is perpendicular to
            // the segment rather than vertical.
            intCubeCol.transform.position = intCubeCol.transform.position - (intCubeCol.transform.up * 12.5f);
            intCubeCol.transform.parent = myColliderObj.transform;
            UnityEngine.Vector3 colScale = intCubeCol.transform.localScale;
            colScale.x = lineMag;
            intCubeCol.transform.localScale = colScale;
            ((intCubeCol.GetComponent(typeof(BoxCollider))) as BoxCollider).material = physMaterial;
        }
    }
    /// <summary>
    /// Visits every fourth row from 2 while j &lt; arrayLength - 2, so rows j - 2 and j + 2 always
    /// exist; with arrayLength 29 these are rows 2, 6, ..., 26. The slope is column 1's height
    /// change across those four gaps.
    /// </summary>
    public virtual void AddTrackPillars()
    {
        float slope = 0;
        float heightOffset = 0;
        float gap = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;
        float x = GUISettingss.currentTrackPoints[0].x - gap * sideOffset;
        bool slopeChanged = false;
        int j = 2;
        while (j < (arrayLength - 2))
        {
            slope = (UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[j + 2])[1].ToString()) - UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[j - 2])[1].ToString())) / (gap * 4);
            // The cast truncates toward zero. Height 50, maxLineHeight 100, trackHeightOffset 10
            // and blockSize 40 give 160 / 40 = 4 floors; a zero or negative result places no
            // cubes.
            numOfFloors = (int)((UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[j])[1].ToString()) + GUISettingss.maxLineHeight + trackHeightOffset) / GUISettingss.blockSize);
            slopeChanged = IsSlopeChanging(j);
            // A ramp is used once blockSize * |slope| reaches minRampHeight, and the cubes are
            // then lowered by that amount through rampOffset. Row 10 never gets a ramp element but
            // still uses these offsets.
            if (!(GUISettingss.blockSize * Math.Abs(slope) < minRampHeight))
            {
                rampOffset = -GUISettingss.blockSize * Math.Abs(slope);
                heightOffset = (rampOffset * 0.1f) + 13;
                if (j != 10 && !slopeChanged)
                {
                    tempElement = (GameObject)UnityEngine.Object.Instantiate(rampElement, new UnityEngine.Vector3(x + j * gap, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[j])[1].ToString()) - heightOffset, 0), Quaternion.identity);
                    tempElement.transform.parent = supports.transform;
                    // A slope of zero or less turns the ramp 180 degrees about y, and the ramp's
                    // height scale is 160 times |slope|.
                    if (!(slope > 0))
                    {
                        UnityEngine.Vector3 angles = tempElement.transform.eulerAngles;
                        angles.y = 180;
                        tempElement.transform.eulerAngles = angles;
                    }
                    tempElement.transform.localScale = new UnityEngine.Vector3(160, 160 * Math.Abs(slope), 150);
                }
                else if (j != 10)
                {
                    // Where the five heights around j are not monotonic, no ramp is placed and the
                    // cubes drop 120 units instead of 11.
                    if (slopeChanged)
                    {
                        rampOffset = 0;
                        heightOffset = 120;
                    }
                }
            }
            else
            {
                rampOffset = 0;
                heightOffset = !slopeChanged ? 11 : 120;
            }
            // Cubes stack downward in steps of blockSize, starting from the row height minus
            // heightOffset plus rampOffset. Example: blockSize 40 and slope 0.5 give rampOffset
            // -20 and heightOffset 11, so the cubes sit at height - 31, then height - 71.
            for (int i = 0; i < numOfFloors; i++)
            {
                tempElement = (GameObject)UnityEngine.Object.Instantiate(cubeElement, new UnityEngine.Vector3(x + j * gap, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[j])[1].ToString()) - heightOffset + rampOffset - GUISettingss.blockSize * i, 0), Quaternion.identity);
                tempElement.transform.localScale = new UnityEngine.Vector3(160, 160, 150);
                tempElement.transform.parent = supports.transform;
                // The flag is never reset, so Supports keeps the material from the first cube's
                // Cube child across later activations.
                if (!(isMaterialAssigned))
                {
                    supports.renderer.material = tempElement.transform.Find("Cube").renderer.material;
                    isMaterialAssigned = true;
                }
            }
            j += 4;
        }
    }
    /// <summary>
    /// Returns false when the five column-1 heights around pos never decrease or never increase,
    /// with equal neighbours fitting both cases. For example, 10, 12, 12, 15, 20 gives false and
    /// 10, 12, 11, 15, 20 gives true.
    /// </summary>
    public virtual bool IsSlopeChanging(int pos)
    {
        if ((!(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos - 2])[1].ToString()) < UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos - 1])[1].ToString())) && !(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos - 1])[1].ToString()) < UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos])[1].ToString())) && !(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos])[1].ToString()) < UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos + 1])[1].ToString())) && !(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos + 1])[1].ToString()) < UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos + 2])[1].ToString()))) || (!(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos - 2])[1].ToString()) > UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos - 1])[1].ToString())) && !(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos - 1])[1].ToString()) > UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos])[1].ToString())) && !(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos])[1].ToString()) > UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos + 1])[1].ToString())) && !(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos + 1])[1].ToString()) > UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[pos + 2])[1].ToString()))))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Combines every MeshFilter under Supports, its own included, into a new mesh using world
    /// matrices. It hides each renderer in the loop, then shows only the Supports renderer.
    /// </summary>
    public virtual void MergeMeshes()
    {
        UnityEngine.Component[] filters = (supports.gameObject).GetComponentsInChildren(typeof(MeshFilter));
        UnityScript.Lang.Array combine = new UnityScript.Lang.Array();
        int i = 0;
        while (i < filters.Length)
        {
            CombineInstance ci = new CombineInstance();
            ci.mesh = ((MeshFilter)filters[i]).sharedMesh;
            ci.transform = filters[i].transform.localToWorldMatrix;
            combine.Push(ci);
            filters[i].renderer.enabled = false;
            i++;
        }
        ((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh = new UnityEngine.Mesh();
        ((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(((CombineInstance[])combine.ToBuiltin(typeof(CombineInstance))));
        supports.renderer.enabled = true;
    }
    public GameObject cubeCol;

    public GameObject cubeElement;

    public GameObject rampElement;

    public float trackHeightOffset;

    public float minRampHeight;

    /// <summary>
    /// Number of flat padding rows added before and after the track points.
    /// </summary>
    public int sideOffset;

    /// <summary>
    /// The renderer's material at index 0 draws submesh 0 (strips 0-1 and 2-3), and the material at
    /// index 1 draws submesh 1.
    /// </summary>
    public Material[] MeshMaterials;

    public PhysicMaterial physMaterial;

    private GameObject intCubeCol;

    private bool isActive;

    /// <summary>
    /// The rounding padding plus one; Create2DArray uses it to find where the trailing pad rows
    /// begin.
    /// </summary>
    private int arrayOffset;

    private GameObject tempElement;

    private int numOfFloors;

    private float rampOffset;

    /// <summary>
    /// Five heights per x step, indexed [row][column].
    /// </summary>
    private UnityScript.Lang.Array mountainData;

    private int arrayLength;

    private int arrayWidth;

    private UnityEngine.Transform myColliderObj;

    private GameObject supports;

    private bool isMaterialAssigned;

    /// <summary>
    /// Kept after GenerateMesh so that GenerateCollider can read the column-1 vertices.
    /// </summary>
    private UnityEngine.Vector3[] MeshVertices;

    public WoodTrack()
    {
    }
}
