/*
 * Builds procedural mountain terrain around the track line in GUISettingss.currentTrackPoints. It
 * fills a heightmap whose rows run along the track and whose columns run across it. From that it
 * builds a rendered mesh, a three-column track mesh, a chain of box colliders along the track
 * edge, a downward curtain mesh, a track mask texture and scattered decoration prefabs. Init,
 * which DeactivateTerrain calls while the terrain is inactive, must run before the first
 * ActivateTerrain, because it adds the MeshFilter components and finds the track child that the
 * later steps use. GenerateMesh fills myMeshVertices and canPlant, which the track, collider,
 * curtain and decoration steps then read.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MountainChain : MonoBehaviour {

	/// <summary>
	/// Prefab that GenerateCollider instantiates once per track segment; it must carry a
	/// BoxCollider, since its material is set through GetComponent.
	/// </summary>
	public GameObject cubeCol;

	/// <summary>
	/// Prefabs picked at random by GenerateDecorations; the Instantiate result is cast to
	/// Transform.
	/// </summary>
	public Transform[] decorations;

	/// <summary>
	/// Number of heightmap columns on each side of the three track columns, so the track occupies
	/// columns baseSideOffset to baseSideOffset+2; for example, 5 gives arrayWidth 13 and 16 stored
	/// columns.
	/// </summary>
	public int baseSideOffset;
	/// <summary>
	/// Extra rows added before the first and after the last track point; values below 15 make
	/// myColliderOffset negative, which sends GenerateTrack and GenerateCollider to negative
	/// indices.
	/// </summary>
	public int sideOffset;

	/// <summary>
	/// Added to the drop depth of the near-side slope and the end caps, so their lowest edge sits
	/// at -(maxLineHeight+heightOffset).
	/// </summary>
	public float heightOffset;

	//Mat

	public Material MeshMaterial;

	public PhysicMaterial physMaterial;

	//Customs
	public float mountainWidthFactor;

	/// <summary>
	/// Noise settings for FractalNoise; scale multiplies the row and column indices before they
	/// reach HybridMultifractal, and offset is passed as its third argument.
	/// </summary>
	public float lacunarity = 6.18f;
	public float h = 0.69f;
	public float octaves = 8.379f;
	public float offset = 0.75f;
	public float scale = 0.09f;


	/// <summary>
	/// Curtain object built by GenerateCollider2; DeactivateTerrain destroys its mesh and then the
	/// object itself.
	/// </summary>
	GameObject collider2;

	GameObject intCubeCol;

	Transform myColliderObj;

	int sideDownOffset;

	/// <summary>
	/// Jagged heightmap: one Array per row along the track, each holding arrayWidth+3 boxed floats,
	/// which are read back through ToString and parseFloat.
	/// </summary>
	Array mountainData;

	Perlin perlin;

	FractalNoise fractal;

	GameObject myTrackObj;
	/// <summary>
	/// Row count of the heightmap; arrayWidth counts the shaped columns, and three ridge columns
	/// follow them.
	/// </summary>
	int arrayLength;

	int arrayWidth;

	bool isActive;

	float TerrainAmplitude;

	int myColliderOffset;

	/// <summary>
	/// Main mesh vertices in column-major order (column*arrayLength+row); the track, collider,
	/// curtain and decoration steps all index into it.
	/// </summary>
	Vector3[] myMeshVertices;

	public GameObject treeToInstance;

	Texture2D blendTexture;

	Texture2D trackTexture;

	bool isLoaded;

	Array plantsArr;

	/// <summary>
	/// Plantable mask over the interior rows and the far-side columns baseSideOffset+6 to
	/// arrayWidth-2, indexed (column-baseSideOffset-6)*rowCount+(row-sideDownOffset).
	/// </summary>
	bool[] canPlant;
	public float maxSlope;
	public Transform treesParent;


	/// <summary>
	/// One-time setup: finds the child named "Collider" that holds the track mesh, and adds the
	/// mesh components that GenerateMesh and GenerateTrack fetch with GetComponent.
	/// </summary>
	public virtual void Init (){
		plantsArr = new Array();

		myTrackObj = transform.Find("Collider").gameObject;
		gameObject.AddComponent(typeof(MeshFilter));
		gameObject.AddComponent("MeshRenderer");
		myTrackObj.AddComponent(typeof(MeshFilter));

		// The end caps start 10 rows in from each end, and the track mesh and colliders start 15
		// rows in, which reaches five rows into the end caps.
		sideDownOffset = sideOffset-10;
		myColliderOffset = sideOffset-15;
		// Zero or negative factors default to 1, because GenerateMesh divides startHeight by this
		// factor.
		if(!(mountainWidthFactor > 0))
			mountainWidthFactor = 1;
	}

	public virtual void ActivateTerrain (){
		if(blendTexture)
			Destroy(blendTexture);
		if(trackTexture)
			Destroy(trackTexture);
		// A fresh Perlin is made on each activation; SmoothCurve also adds Time.time to the noise
		// coordinates, so each activation gets a different far side.
		perlin = new Perlin();
		fractal = new FractalNoise(h, lacunarity, octaves, perlin);


		isActive = true;
		// Order matters: shaping needs the filled array, and GenerateMesh fills myMeshVertices,
		// which every later step reads.
		Create2DArray();
		SmoothCurve();
		GenerateMesh();
		GenerateTrack();
		GenerateCollider();	
		CreateTrackmap();
	}

	/// <summary>
	/// While active, it clears both meshes and destroys the colliders, decorations and curtain so
	/// the next activation starts empty; while inactive, it runs Init instead.
	/// </summary>
	public virtual void DeactivateTerrain (){
		if(isActive){
			isActive = false;
			((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.Clear();
			((MeshFilter)myTrackObj.GetComponent(typeof(MeshFilter))).mesh.Clear();
			Destroy(myColliderObj.gameObject);
			foreach(Transform t in plantsArr){
				Destroy( t.gameObject);
			}
			plantsArr.Clear();
			Destroy(((MeshFilter)collider2.GetComponent(typeof(MeshFilter))).sharedMesh);
			Destroy(collider2);
		}else{
			Init();
		}
	}

	public virtual void Create2DArray (){
		//intialise arrays
		Array tmpArray = new Array();
		// For example, 100 track points with sideOffset 20 give 140 rows, with the track point k
		// stored in row k+20.
		arrayLength = GUISettingss.currentTrackPoints.Length+sideOffset*2;
		arrayWidth = baseSideOffset*2+3;
		float tmp1 = GUISettingss.currentTrackPoints[1].y - GUISettingss.currentTrackPoints[0].y;


		float tmp3 = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length-4].y - GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length-5].y;
		for(int i = 0; i<arrayLength; i++){
			tmpArray[i] = new Array();
			for(int j = 0; j< arrayWidth+2+1; j++){
				(tmpArray[i] as Array)[j] = (float)0;
				// Rows before sideOffset and the last sideOffset+2 rows take the first or last
				// point's height across their whole width; other rows set only the three track
				// columns, and all other columns stay 0.
				if(i<sideOffset)
					(tmpArray[i] as Array)[j] = GUISettingss.currentTrackPoints[0].y;
				else if (i>=arrayLength-sideOffset-2)
					(tmpArray[i] as Array)[j] = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length-1].y;
				else if (j == baseSideOffset || j == baseSideOffset+1 || j == baseSideOffset+2)//<----- choose the part of the line you it interact with
					if(i>=sideOffset){
					(tmpArray[i] as Array)[j] = GUISettingss.currentTrackPoints[i-sideOffset].y;
				}
			}
		}
		mountainData = tmpArray;
	}

	/// <summary>
	/// Shapes each side of the track with a quadratic curve, rounds off both ends, then raises
	/// three ridge columns behind the far edge.
	/// </summary>
	public virtual void SmoothCurve (){
		//pentru groundul exterior al mountainului
		float yDiff = 0;
		float xDiff = 0;
		int iterator = sideDownOffset;//slight jaggie effect if we start at 0
		int j;
		for(; iterator < arrayLength - sideDownOffset; iterator++){ //Added sidedown slightly faster
			j = 0;
			for(; j < arrayWidth; j++){
				if(j < baseSideOffset){
					// Near side: at column 0 the value is
					// track+(-(track+maxLineHeight+heightOffset))*((b-0.25)/b)^2, which comes out
					// a little above -(maxLineHeight+heightOffset) because of the 0.25 shift.
					yDiff = (UnityBuiltins.parseFloat((mountainData[iterator] as Array)[baseSideOffset].ToString()) + GUISettingss.maxLineHeight)+heightOffset;
					xDiff = -yDiff/(Mathf.Pow(baseSideOffset, 2));
					(mountainData[iterator] as Array)[j] = UnityBuiltins.parseFloat((mountainData[iterator] as Array)[baseSideOffset].ToString())+xDiff*(Mathf.Pow(((baseSideOffset-j)-0.25f), 2));
				}else if(j > baseSideOffset+2){
					// Far side: at column 2b+2 (arrayWidth-1) the squared term equals b^2, so the
					// height becomes exactly maxLineHeight*0.25 plus 100 times the noise sample.
					yDiff = (GUISettingss.maxLineHeight*0.25f -  UnityBuiltins.parseFloat((mountainData[iterator] as Array)[baseSideOffset].ToString()))+100*fractal.HybridMultifractal((iterator) * scale + Time.time, (j) * scale + Time.time, offset);
					xDiff = yDiff/(Mathf.Pow(baseSideOffset, 2));
					(mountainData[iterator] as Array)[j] = UnityBuiltins.parseFloat((mountainData[iterator] as Array)[baseSideOffset].ToString())+xDiff*(Mathf.Pow((j-baseSideOffset-2), 2));
				}
			}
		}
		Array mediaArray = new Array();
		float media = 0;
		int iiterator = 0;
		for(iterator = sideDownOffset; iterator < arrayLength -sideDownOffset; iterator++){
			if(iterator < sideDownOffset + 6 || iterator >= (arrayLength-sideDownOffset-6)){ // if the angle is too steep ignore the mediaing
				media = UnityBuiltins.parseFloat((mountainData[iterator] as Array)[arrayWidth-1].ToString());
			}else{
				media = 0;
				for(iiterator = iterator - 6; iiterator <= iterator + 6; iiterator++){
					media += UnityBuiltins.parseFloat((mountainData[iiterator] as Array)[arrayWidth-1].ToString());
				}
				media/=13;
			}
			mediaArray[iterator-sideDownOffset] = media;
		}

		//circulary sides
		for(j = 0; j<(arrayWidth+2+1); j++){
			// Start cap: rows below sideDownOffset fall along a parabola from that row's value to
			// -(maxLineHeight+heightOffset) at row 0, in every column.
			for(iterator = 0; iterator < sideDownOffset; iterator++){
				yDiff = (UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + GUISettingss.maxLineHeight)+heightOffset;
				xDiff = -yDiff/(Mathf.Pow(sideDownOffset, 2));
				(mountainData[iterator] as Array)[j] = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString())+xDiff*(Mathf.Pow((sideDownOffset-iterator), 2));
			}
		}

		//circulary ends
		for(j = 0; j<(arrayWidth+2+1); j++){
			// End cap: the parabola starts at distance 0 in row arrayLength-sideDownOffset, so the
			// last row has fallen only ((sideDownOffset-1)/sideDownOffset)^2 of the full drop.
			for(iterator = arrayLength - sideDownOffset; iterator < arrayLength; iterator++){
				yDiff = (UnityBuiltins.parseFloat((mountainData[arrayLength-sideDownOffset-1] as Array)[j].ToString()) + GUISettingss.maxLineHeight)+heightOffset;
				xDiff = -yDiff/(Mathf.Pow(sideDownOffset, 2));
				(mountainData[iterator] as Array)[j] = UnityBuiltins.parseFloat((mountainData[arrayLength-sideDownOffset-1] as Array)[j].ToString())+xDiff*(Mathf.Pow((iterator - (arrayLength-sideDownOffset)), 2));
			}
		}

		float tmpMedia = 0;
		// The ridge columns sit 150, 250 and 150 above the last shaped column; this runs after the
		// caps, so at the ends it follows the lowered edge.
		for(iterator = 0; iterator < arrayLength; iterator ++){
			for(j = arrayWidth; j<(arrayWidth+2+1); j++){

				if(j == arrayWidth){
					tmpMedia = UnityBuiltins.parseFloat((mountainData[iterator] as Array)[arrayWidth-1].ToString()) +150;
					(mountainData[iterator] as Array)[j] = tmpMedia;
				}else if(j == arrayWidth+1){
					tmpMedia = UnityBuiltins.parseFloat((mountainData[iterator] as Array)[arrayWidth-1].ToString()) +250;
					(mountainData[iterator] as Array)[j] = tmpMedia;
				}
				else if(j == arrayWidth+2){
					tmpMedia = UnityBuiltins.parseFloat((mountainData[iterator] as Array)[arrayWidth-1].ToString()) +150;
					(mountainData[iterator] as Array)[j] = tmpMedia;
				}
			}
		}
	}

	/// <summary>
	/// Turns the heightmap into one grid mesh: x steps by the track point spacing, y is the height,
	/// and z spreads the columns across the track.
	/// </summary>
	public virtual void GenerateMesh (){
		Mesh tmpMesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		myMeshVertices = new Vector3[arrayLength*(arrayWidth+2+1)];
		int[] myMeshTriangles = new int[(arrayLength-1)*(arrayWidth+2+1-1)*6];
		Vector2[] finalUVArray = new Vector2[arrayLength*(arrayWidth+2+1)];
		float offsetX = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;
		float offsetY = GUISettingss.lineWidth*mountainWidthFactor;
		float startPointX = GUISettingss.currentTrackPoints[0].x - offsetX*sideOffset;
		// startHeight/mountainWidthFactor is lineWidth*(-1-b), so columns b, b+1 and b+2 land at z
		// -lineWidth, 0 and +lineWidth.
		float startHeight = mountainWidthFactor*GUISettingss.lineWidth*(-1-baseSideOffset);

		// Each dimension has 7+baseSideOffset columns removed, so the size stays non-negative only
		// with baseSideOffset of at least 4.
		canPlant = new bool[((arrayLength-2*sideDownOffset)*(arrayWidth-baseSideOffset-7))];

		float maskWidth = arrayLength-2*sideDownOffset;
		for(int i = 0; i<arrayLength; i++){
			for(int j = 0; j<arrayWidth +2+1; j++){
				if(j<baseSideOffset){
					myMeshVertices[j*arrayLength + i] = new Vector3(startPointX+i*offsetX, UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()), startHeight/mountainWidthFactor+j*GUISettingss.lineWidth*mountainWidthFactor);
				}
				// Columns past the track are spaced by lineWidth*mountainWidthFactor. Every other
				// column, including those below baseSideOffset, is set by the else branch, which
				// overwrites the first assignment.
				if(j>baseSideOffset+2){
					myMeshVertices[j*arrayLength + i] = new Vector3(startPointX+i*offsetX, UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()), startHeight+(j-1)*GUISettingss.lineWidth*mountainWidthFactor);
					if(j>=baseSideOffset+6 && j<arrayWidth-1 && i >= sideDownOffset && i<arrayLength - sideDownOffset){
						//calculate slope and can plant variables
						float l = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i-1] as Array)[j].ToString())) / offsetX);
						float r = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[i+1] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString())) / offsetX);
						float u = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j-1].ToString())) / offsetY);
						float d = Mathf.Abs((UnityBuiltins.parseFloat((mountainData[i] as Array)[j+1].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString())) / offsetY);
						l = Mathf.Max(Mathf.Max(Mathf.Max(l,r),u),d);
						canPlant[((int)((j-baseSideOffset-6)*maskWidth+(i-sideDownOffset)))] = l<maxSlope;
					}
				}else{
					myMeshVertices[j*arrayLength + i] = new Vector3(startPointX+i*offsetX, UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()), startHeight/mountainWidthFactor+j*GUISettingss.lineWidth);
				}
			}
		}
		int tmpMTiterator = 0;
		// Each grid cell becomes two triangles from columns j and j+1 and rows i and i+1, six
		// indices per cell.
		for(int i=0; i<arrayLength-1; i++){
			for(int j = 0; j<arrayWidth +2+1-1; j++){
				myMeshTriangles[tmpMTiterator++] = j*arrayLength+i; 
				myMeshTriangles[tmpMTiterator++] = (j+1)*arrayLength+i; 
				myMeshTriangles[tmpMTiterator++] = j*arrayLength+i+1;
				myMeshTriangles[tmpMTiterator++] = (j+1)*arrayLength+i;
				myMeshTriangles[tmpMTiterator++] = (j+1)*arrayLength+i+1;
				myMeshTriangles[tmpMTiterator++] = j*arrayLength+i+1;
			}
		}
		// UVs stretch 0 to 1 once over the whole grid in both directions.
		float tmpU = 1.0f/(arrayLength-1);
		float tmpVU = 1.0f/(arrayWidth+2+1-1);
		for(int x = 0; x<arrayLength; x++){
			for(int y = 0; y<arrayWidth +2+1; y++){
				finalUVArray[y* arrayLength+x] = new Vector2(x*tmpU, y*tmpVU);
			}
		}
		tmpMesh.vertices = myMeshVertices;
		tmpMesh.triangles = myMeshTriangles;
		tmpMesh.uv = finalUVArray;

		renderer.material = MeshMaterial;
		renderer.castShadows = false;
		tmpMesh.RecalculateNormals();
		tmpMesh.RecalculateBounds();
		tmpMesh.Optimize();
		// Decorations are skipped in fast render mode and in any scene other than "Game".
		if(!GUISettingss.fasterRender && Application.loadedLevelName == "Game")
			GenerateDecorations();
	}

	/// <summary>
	/// Walks a coarse grid of about ten steps in each direction over the far side, jitters each
	/// sample, and plants a random prefab where canPlant allows it and no earlier plant is within
	/// 500 units.
	/// </summary>
	public virtual void GenerateDecorations (){
		Transform tmpDecoration = treesParent;
		Transform  myTreeT = null;
		int iii = 0;
		int jjj = 0;
		int kkk = 0;
		int iiii = 0;
		int tmpTreeNr = 0;
		int posBalancer = 0;
		int maxMultipleTrees = 10;
		int maxLookIncrement = 10;
		int xInc = 10;
		int yInc = 10;

		int xIncSlice = (arrayLength-2*sideDownOffset)/xInc;
		// Clamped to 1 so that narrow terrains still move across the columns.
		int yIncSlice =(arrayWidth-7-baseSideOffset)/yInc;

		if(yIncSlice<1)
			yIncSlice =1;
		float maskWidth = arrayLength-2*sideDownOffset;
		int nrrr = 0;
		for(iii=sideDownOffset; iii<arrayLength-sideDownOffset; iii+=xIncSlice){
			nrrr = 0;
			for(jjj=baseSideOffset+3; jjj<arrayWidth-1; jjj+=yIncSlice){
				nrrr++;
				tmpTreeNr = UnityEngine.Random.Range(0, decorations.Length);
				// The row jitter is -10 to 9 (0 to 9 near row 0), plus 3 on odd columns; the
				// column jitter is -1 or 0, since the upper bound of the integer Random.Range is
				// exclusive.
				kkk = iii + UnityEngine.Random.Range( iii-maxLookIncrement <= 0? 0 : -maxLookIncrement,  maxLookIncrement) +  (jjj%2 !=0?maxLookIncrement/3:0);
				iiii = jjj + UnityEngine.Random.Range( jjj-1 <= 0? 0 : -1,  1);//try to avoid buggy jjj's

				posBalancer = (int)((iiii-baseSideOffset-6)*maskWidth+(kkk-sideDownOffset));
				// Caps the tries at 8 columns per row.
				if(nrrr>8){
					continue;
				}
				// Jitter can push the index outside the mask, so it is range-checked before
				// lookup.
				if(posBalancer>0 && posBalancer<canPlant.Length){
					if(canPlant[((int)((iiii-baseSideOffset-6)*maskWidth+(kkk-sideDownOffset)))] && UnityEngine.Random.Range(1, 10)<maxMultipleTrees){
						Vector3 treeInstPos = myMeshVertices[iiii* arrayLength+kkk];
						bool tooClose = false;
							foreach(Transform tree in plantsArr){
							// Compares local positions, the trees' under treesParent against the
							// mesh-space vertex.
							if((tree.localPosition- treeInstPos).magnitude < 500){
								tooClose = true;
							}
						}
						if(tooClose)
							continue;
						myTreeT = ((Transform)Instantiate(decorations[tmpTreeNr]));
						myTreeT.parent = tmpDecoration;
						myTreeT.localPosition = treeInstPos;
						myTreeT.localScale = Vector3.one*Random.Range(45.0f, 65.0f);
						myTreeT.localRotation = Quaternion.Euler(0,Random.Range(0, 360),0);
						plantsArr.Add(myTreeT);
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the three track columns of the main mesh into a separate strip on the "Collider"
	/// child, trimmed by myColliderOffset rows at each end, then builds the curtain.
	/// </summary>
	public virtual void GenerateTrack (){
		// For example, 140 rows with myColliderOffset 5 gives a 130-vertex-long strip, three
		// vertices wide.
		int adaptedWidth = arrayLength-myColliderOffset*2;
		Mesh tmpMesh = ((MeshFilter)myTrackObj.GetComponent(typeof(MeshFilter))).mesh;
		Vector3[] myMeshVertices = new Vector3[adaptedWidth*3]; //2 for track base, 1 for flip over
		int[] myMeshTriangles = new int[(adaptedWidth-1)*2*6];
		Vector2[] finalUVArray = new Vector2[adaptedWidth*3];
		float offsetX = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;



		for(int i = myColliderOffset; i< arrayLength-myColliderOffset; i++){
			for(int j = baseSideOffset; j<baseSideOffset+3; j++){
				// The local array shadows the field, so the main mesh vertices are reached through
				// this.
				myMeshVertices[(j-baseSideOffset)* adaptedWidth+i-myColliderOffset] = this.myMeshVertices[j* arrayLength+i];
			}
		}
		int tmpMTiterator = 0;
		for(int i=myColliderOffset; i<arrayLength-myColliderOffset-1; i++){
			for(int j = baseSideOffset; j<baseSideOffset+3-1; j++){
				myMeshTriangles[tmpMTiterator++] = (j-baseSideOffset)*adaptedWidth+i-myColliderOffset; 
				myMeshTriangles[tmpMTiterator++] = (j-baseSideOffset+1)*adaptedWidth+i-myColliderOffset;
				myMeshTriangles[tmpMTiterator++] = (j-baseSideOffset)*adaptedWidth+i+1-myColliderOffset;
				myMeshTriangles[tmpMTiterator++] = (j-baseSideOffset+1)*adaptedWidth+i-myColliderOffset;
				myMeshTriangles[tmpMTiterator++] = (j-baseSideOffset+1)*adaptedWidth+i+1-myColliderOffset; 
				myMeshTriangles[tmpMTiterator++] = (j-baseSideOffset)*adaptedWidth+i+1-myColliderOffset;
			}
		}
		float tmpU = 1.0f/(adaptedWidth-1);//les messy, let it do texturing horizontally
		// v is 0, 0.5 and 1 across the three track columns.
		float tmpVU = 0.5f;
		for(int i = myColliderOffset; i< arrayLength-myColliderOffset; i++){
			for(int j = baseSideOffset; j<baseSideOffset+3; j++){
				finalUVArray[(j-baseSideOffset)* adaptedWidth+i-myColliderOffset] = new Vector2((i-myColliderOffset)*tmpU, (j-baseSideOffset)*tmpVU);
			}
		}
		tmpMesh.vertices = myMeshVertices;
		tmpMesh.triangles = myMeshTriangles;
		tmpMesh.uv = finalUVArray;
		tmpMesh.RecalculateNormals();
		tmpMesh.RecalculateBounds();
		GenerateCollider2();
	}

	/// <summary>
	/// Lays one tilted box per segment along the near track edge (column baseSideOffset), one row
	/// wider than the track mesh at each end.
	/// </summary>
	public virtual void GenerateCollider (){
		Vector3 a;
		Vector3 c;
		Vector3 difference;
		float angle;
		float height;

		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.parent = transform.parent;
		// The container sits under this object's parent, and the boxes are placed at the mesh
		// vertex coordinates as world positions.
		myColliderObj.position = Vector3.zero;

		for(int i = myColliderOffset-1; i< arrayLength-myColliderOffset+1; i++){
			a = myMeshVertices[(baseSideOffset)* arrayLength+i];
			c = myMeshVertices[(baseSideOffset)* arrayLength+(i+1)];
			
			difference = c-a;
			// The box length is the true segment length, taken before z is overwritten.
			height = difference.magnitude;
			//Angle B
			difference.z = 200;
			angle = Mathf.Rad2Deg * Mathf.Atan2(difference.y, difference.x);
			difference = a+difference*0.5f;
			intCubeCol = (GameObject)Instantiate(cubeCol, difference , Quaternion.Euler(0,0,angle));

			// Drops the box 12.5 units along its tilted up axis, below the segment line.
			intCubeCol.transform.position -= intCubeCol.transform.up*12.5f;
			intCubeCol.transform.parent = this.myColliderObj.transform;
			intCubeCol.transform.localScale = new Vector3(height,intCubeCol.transform.localScale.y, intCubeCol.transform.localScale.z);

			intCubeCol.GetComponent<BoxCollider>().material = physMaterial;
		}

	}

	/// <summary>
	/// Builds a white mask the size of the grid whose rows baseSideOffset and baseSideOffset+1 are
	/// fully transparent, and passes it to the material as _TrackMap.
	/// </summary>
	public virtual void CreateTrackmap (){
		trackTexture = new Texture2D(arrayLength, arrayWidth+2);
		float tmp =0;
		for(int y = 0; y<trackTexture.height; y++){
			for(int x = 0; x< trackTexture.width; x++){
				tmp = 1;
				if(y == baseSideOffset || y==baseSideOffset+1)
					tmp=0;
				Color genColor = new Color(1,1,1,tmp);
				trackTexture.SetPixel(x, y, genColor);
			}
		}
		trackTexture.Apply();
		renderer.material.SetTexture("_TrackMap", trackTexture);
	}

	// the new shiz.. we need a pseudo final magic collider to place everyone on!

	public virtual void GenerateCollider2 (){
		// Builds a vertical strip under the near track edge, from y -3000 up to the track,
		// rendered with the mountain material.
		collider2 = new GameObject();
		collider2.transform.parent = this.transform;
		collider2.transform.localPosition = Vector3.zero;

		Mesh tmpMesh = new Mesh();
		Vector3[] myMeshVertices = new Vector3[arrayLength*2];
		int[] myMeshTriangles = new int[(arrayLength-1)*1*6];
		Vector2[] finalUVArray = new Vector2[arrayLength*2];

		//Main trick, add vertex's z from the first closest row
		int tmpMTiterator = 0;
		for (int i = 0; i<arrayLength; i++) {
			for (int j=0; j<2; j++) {
				if(j==0){
					// The bottom row takes x from column 0, z from the track edge column, and a
					// fixed y of -3000, so it lies directly beneath the top row.
					myMeshVertices[i] = this.myMeshVertices[i];
					myMeshVertices[i].z = this.myMeshVertices[(baseSideOffset*arrayLength+i)].z;
					myMeshVertices[i].y = -3000;
				}else{
					myMeshVertices[arrayLength+i] = this.myMeshVertices[(baseSideOffset*arrayLength+i)];
				}
			}
		}

		//Triangles
		tmpMTiterator = 0;

		// One row of cells: each track step adds two triangles joining the bottom and top rows.
		for(int i=0; i<arrayLength-1; i++){
			for(int jj = 0; jj<1; jj++){
				myMeshTriangles[tmpMTiterator++] = jj*arrayLength+i; 
				myMeshTriangles[tmpMTiterator++] = (jj+1)*arrayLength+i;
				myMeshTriangles[tmpMTiterator++] = jj*arrayLength+i+1;
				myMeshTriangles[tmpMTiterator++] = (jj+1)*arrayLength+i;
				myMeshTriangles[tmpMTiterator++] = (jj+1)*arrayLength+i+1; 
				myMeshTriangles[tmpMTiterator++] = jj*arrayLength+i+1;
			}
		}
		//Uvs


		float tmpU = 1.0f/(arrayLength-1);
		float tmpVU = 1.0f;
		for(int i = 0; i< arrayLength; i++){
			for(int j = 0; j<2; j++){
				finalUVArray[(j* arrayLength+i)] = new Vector2((i)*tmpU, (j)*tmpVU);
			}
		}

		//Implement
		tmpMesh.vertices = myMeshVertices;
		tmpMesh.triangles = myMeshTriangles;
		tmpMesh.uv = finalUVArray;
		tmpMesh.RecalculateNormals();
		tmpMesh.RecalculateBounds();




		((MeshFilter)collider2.AddComponent(typeof(MeshFilter))).mesh = tmpMesh;
		// Shadows are off both ways, so the strip adds no shading of its own.
		MeshRenderer tmpRen = (MeshRenderer)collider2.AddComponent(typeof(MeshRenderer));
		tmpRen.material = MeshMaterial;
		tmpRen.castShadows = false;
		tmpRen.receiveShadows = false;
	}

	public virtual void Main (){
	}

}
