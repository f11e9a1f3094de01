/*
 * Runs one play session of a chosen track. Start resets the shared GUISettingss flags and starts
 * LoadTrack, which loads the track data by track type and then calls RecreateScene. RecreateScene
 * places the start and end points and the bike through SetPoints, activates the terrain and
 * instantiates every obstacle. It then splits the obstacles into dynamic and static parents, gives
 * the dynamic rigidbodies to Moto2, and calls MergeMeshes to combine the static meshes into four
 * parts. Update handles crash timeouts and restart input through RestartLevel, and the best-time
 * methods read and save through the shared Track.
 */
using UnityEngine;
using System.Collections;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class LevelControl : MonoBehaviour
{

    public GUIStyle loadingStyle;
    public Transform startingPoint;
    public Transform endPoint;
    /// <summary>
    /// Indexed as pilot + bike * 4, so each bike model has four consecutive pilot entries; for
    /// example, pilot 2 with bike 1 selects element 6.
    /// </summary>
    public GameObject[] bikes;
    /// <summary>
    /// Start multiplies this by 6, and Update compares the result with the seconds since a crash;
    /// for example, 0.5 becomes a 3-second wait.
    /// </summary>
    public float timeBeforeRestart;
    /// <summary>
    /// Static obstacles and the merged parts go under staticObjCollector. Merged post parts go
    /// under staticPosts, which MergeMeshes then reparents under staticObjCollector. Dynamic
    /// obstacles go under dynamicObjCollector.
    /// </summary>
    public Transform staticObjCollector, staticPosts, dynamicObjCollector;
    // Lights
    public GameObject mainLight, secondaryLight;
    // Offline Tracks
    public TextAsset[] firstTracks;


    /// <summary>
    /// Found on the "Terrains" object in Start, before LoadTrack runs, because RecreateScene and
    /// Reset both use it.
    /// </summary>
    TerrainControl terrControl;
    /// <summary>
    /// Prefabs of the active terrain, indexed by the number that is encoded in each obstacle's
    /// name.
    /// </summary>
    GameObject [] objectsIntances;
    /// <summary>
    /// isRestart is true while a crash timer is running; isReadyToPlay is set once the scene has
    /// been rebuilt.
    /// </summary>
    bool isReadyToPlay, isRestart;
    /// <summary>
    /// offsetTime holds Time.time at the moment of the crash; timer is the number of seconds
    /// elapsed since then.
    /// </summary>
    float timer, offsetTime;
    GameObject motoBike;
    Track track;
    /// <summary>
    /// Collects the Rigidbody components of every dynamic obstacle during RecreateScene, before
    /// they are converted into the array that Moto2 receives.
    /// </summary>
    Array dynamicArr;

    //Static variables
    [System.NonSerialized]
    public static bool restart;

    /// <summary>
    /// The flags are reset and terrControl is found before the coroutine starts, because LoadTrack
    /// runs synchronously up to its first yield and may call RecreateScene within this call.
    /// </summary>
    public void Start ()
    {
        restart = false;
        Screen.showCursor = true;
        // selectedObjects can be null here, so it is cleared only when it exists.
        if (GUISettingss.selectedObjects != null)
            GUISettingss.selectedObjects.Clear ();
        GUISettingss.isOnReplay = false;
        GUISettingss.isEndReached = false;
        GUISettingss.isLineEdit = true;
        GUISettingss.retrace = false;
        GUISettingss.lineEnded = false;
        GUISettingss.isObjectInstanced = false;
        GUISettingss.isSaving = false;
        GUISettingss.isLoading = false;
        GUISettingss.isLoadingFiles = false;
        GUISettingss.isTerrainLoaded = false;
        GUISettingss.isGhostByke = false;
        GUISettingss.currentTotalWeight = 0;
        GUISettingss.isPlayStarted = false;
        GUISettingss.isCameraReady = false;
        GUISettingss.isPilotCrashed = false;
        GUISettingss.checkpoints = new Array ();

        // In fast-render mode the secondary light is switched off and the main light casts no
        // shadows.
        if (GUISettingss.fastRender) {
            secondaryLight.light.enabled = false;
            mainLight.light.shadows = LightShadows.None;
        }

        dynamicArr = new Array ();

        // Applied every time Start runs on this component's field.
        timeBeforeRestart *= 6;
        terrControl = GameObject.Find ("Terrains").GetComponent (typeof(TerrainControl)) as TerrainControl;
        StartCoroutine (LoadTrack ());
    }
	
    public void Update ()
    {
        // Once the end is reached, every other handling is skipped, including a manual restart.
        if (GUISettingss.isEndReached) {
            return;
        }
        
        if (GUISettingss.isPilotCrashed) {
            if (!isRestart) { 
                isRestart = true;
                // Captured only on the first frame of a crash, so the elapsed time keeps growing
                // while the pilot stays crashed.
                offsetTime = Time.time;
            }
                       
            timer = Time.time - offsetTime;
            // Elapsed seconds are taken modulo 60. With a wait of 3, the restart fires on the
            // first frame after 3 seconds; a wait of 60 or more can never be exceeded.
            if (timer % 60 > timeBeforeRestart) {
                // Passing false keeps the current checkpoint. RestartLevel clears isPilotCrashed
                // before its first yield, so the next frame does not start this again.
                StartCoroutine (RestartLevel (false));
                isRestart = false;
            }
        }

        // The R key, the static restart flag, or START on input 1 restarts from the starting
        // point; the static flag is consumed here.
        if (Input.GetKeyDown ("r") || restart || InputManager.GetButtonDown("START", 1)) {
            StartCoroutine (RestartLevel (true));
            isRestart = false;
            restart = false;
        }

        // A static bike copy is removed on any frame in which the pilot is not crashed.
        if (!GUISettingss.isPilotCrashed && GameObject.Find ("Moto_Static(Clone)") != null)
            Destroy (GameObject.Find ("Moto_Static(Clone)"));
    }

    /// <summary>
    /// The flags are cleared first, so Update stops counting a crash while the new bike is spawned.
    /// </summary>
    public IEnumerator RestartLevel (bool isFromButton)
    {
        GUISettingss.isEndReached = false;
        GUISettingss.isPlayStarted = false;
        GUISettingss.isCameraReady = false;
        GUISettingss.isPilotCrashed = false;
        GUISettingss.isOnReplay = false;


        if (GameObject.Find ("Moto(Clone)") != null)
            Destroy (GameObject.Find ("Moto(Clone)"));

        if (GameObject.Find ("Moto_Static(Clone)") != null)
            Destroy (GameObject.Find ("Moto_Static(Clone)"));

        // Destroy only takes effect at the end of the frame, so the rider is first moved far below
        // the track to take it out of play at once.
        if (GameObject.Find ("Rider") != null) {
            Vector3 auxPos = GameObject.Find ("Rider").transform.position;
            auxPos.y = -10000;
            GameObject.Find ("Rider").transform.position = auxPos;
            Destroy (GameObject.Find ("Rider"));
        }
            
        // A button restart drops saved checkpoints and sets the checkpoint 100 units left of and 2
        // units above the start, at z 0; a start at (50, 10, 0) gives (-50, 12, 0).
        if (isFromButton) {
            GUISettingss.checkpoints.Clear ();
            GUISettingss.checkpoint = new Vector3 (startingPoint.position.x - 100, startingPoint.position.y + 2, 0);
            GUISettingss.checkpointR = Quaternion.identity;
        }
		
        // Uses the same pilot + bike * 4 index as SetPoints.
        motoBike = Instantiate (bikes [(GUISettingss.pilot + (GUISettingss.bike * 4))], GUISettingss.checkpoint, GUISettingss.checkpointR) as GameObject;
        // Play resumes one second after the new bike appears.
        yield return new WaitForSeconds (1);
        GUISettingss.isPlayStarted = true;
    }

    public void PrepareForReplay ()
    {
    }
    /// <summary>
    /// Recreates the scene.
    /// </summary>
    public void RecreateScene ()
    {
        // Reused for each obstacle; only its Euler angles are set per object.
        Quaternion r = new Quaternion ();
        // Must be assigned before SetPoints, which reads the first and last of these points.
        GUISettingss.currentTrackPoints = track.trackLine;
        // SetPoints runs up to its wait immediately, so the start point, end point and bike exist
        // before the obstacles are spawned.
        StartCoroutine (SetPoints ());
        terrControl.ActivateTerrain (track.terrainIndex);
        // Read after the terrain is activated, so the prefab list belongs to the track's terrain.
        objectsIntances = terrControl.GetTerrainObjects ();
        TrackObstacle[] objsArray = track.GetObstaclesArray ();
        GUISettingss.currentTotalWeight = 0;
        String[] nameStr;
        GameObject obs;

        //vvv SPAWN TRACK OBJECTS HERE vvv
        foreach (TrackObstacle trackObject in objsArray) {

            // The prefab index is the second '-' field of the text before the first '*'; for
            // example, "Ramp-3*a" gives index 3.
            nameStr = trackObject.name.Split ('*') [0].Split ('-');
            // An index outside the prefab list marks the track as a newer version, and Reset tears
            // the scene down. The return skips the Moto2 assignment, the loading flags and the
            // mesh merge.
            if (objectsIntances.Length <= int.Parse (nameStr [1])) {
                GUISettingss.isTrackOfNewVersion = true;
                Reset ();
                return;
            }
            
            r.eulerAngles = new Vector3 (trackObject.rotation [0], trackObject.rotation [1], trackObject.rotation [2]);
            // Position and rotation come from three-element arrays, with up to 0.5 units of random
            // depth added to z.
            obs = Instantiate (objectsIntances [int.Parse (nameStr [1])], new Vector3 (trackObject.position [0], trackObject.position [1], trackObject.position [2] + UnityEngine.Random.Range (-0.5f, 0.5f)), r) as GameObject;

            // The stored name is kept so that the encoded index and suffix stay readable on the
            // instance.
            obs.name = trackObject.name;
            (obs.GetComponent (typeof(TrackElementControl)) as TrackElementControl).isCreated = false;
            obs.transform.localScale = Vector3.one * trackObject.scale;

            // A "CubeSelect" child, when present, gets its material alpha set to zero.
            Transform Temp = obs.transform.Find ("CubeSelect");
            if (Temp) {

                Color cubeColor = Temp.renderer.material.color;
                cubeColor.a = 0;
                Temp.renderer.material.color = cubeColor;
            }

            // Dynamic or forever-static objects keep their own rigidbodies, which are collected.
            // All other objects switch behaviour and go under the static parent, where MergeMeshes
            // combines them.
            if (trackObject.isDynamic || (obs.GetComponent (typeof(TrackElementControl)) as TrackElementControl).isForeverStatic) {
                obs.transform.parent = dynamicObjCollector;
                foreach (Component body in obs.GetComponentsInChildren (typeof(Rigidbody))) dynamicArr.Push (body);
            } else {
                (obs.GetComponent (typeof(TrackElementControl)) as TrackElementControl).ChangeBehavior ();
                obs.transform.parent = staticObjCollector;
            }
        }

        // Every rigidbody collected above is handed over as one array.
        Moto2.dinamicObjs = (Rigidbody[])dynamicArr.ToBuiltin (typeof(Rigidbody));
        GUISettingss.isLoading = false; 
		
        GUISettingss.isTerrainLoaded = true;
        isReadyToPlay = true;

        GUISettingss.blockSize = 160;

        // Runs last, after every static obstacle has been parented under staticObjCollector.
        MergeMeshes ();
    }

    /// <summary>
    /// Loads the track.
    /// </summary>
    public IEnumerator LoadTrack ()
    {
        // Cleared for each load; RecreateScene sets it again when an obstacle index does not fit.
        GUISettingss.isTrackOfNewVersion = false;
        // Spaces become underscores for the file name used by Track.
        string trackname = GUISettingss.trackName.Replace (" ", "_");
        TrackObstacle[] obstacles = null;
        string[] nameStr = null;
        GameObject obs = null;

        // Inicializa o Trackque contera todos os dados da pista escolhida pelo player
        track = new Track (trackname, GUISettingss.trackType);

        // For original tracks, list indices below 10 load from the bundled firstTracks assets, so
        // firstTracks needs an entry at that index; higher indices load from a file.
        if (GUISettingss.trackType == Track.ORIGINAL_TYPE) { // Originais
            GetIndexFromName ();
            bool trackLoaded = false;
            if (GUISettingss.listIndex < 10) { // Carrega como online
                track = new Track (trackname, firstTracks [GUISettingss.listIndex].bytes);
                track.trackType = GUISettingss.trackType;
                trackLoaded = track.LoadOnlineTrack ();
            } else { // Carrega a partir de um arquivo no path consts.TracksPath 
                trackLoaded = track.LoadTrack ();
            }

            if (trackLoaded) {
                // The name is set again after loading, so later saves use the underscored name.
                track.trackName = trackname;
                RecreateScene ();
            } else {
                Debug.Log ("####### Error loading Track");
                // Any load failure returns to the "Settings" scene.
                Application.LoadLevel ("Settings");
            }
        } else if (GUISettingss.trackType == Track.ONLINE_TYPE) { // Online
            // Primeiro tenta carregar do gravado na internal memory do player, se for online tem que ser listado na GUI, ver HandleLoadOptions() em Settings.cs
            if (track.LoadOfflineTrack ()) {
                RecreateScene ();
            } else {
                // Caso não encontre na memoria, faz um request e carrega da internet, depois com o arquivo pronto, ele é gravado no internal memory do player.
                StartCoroutine (TrackDownloader.GetInstance ().DownloadTrack (trackname));
                // Polls once per frame until the downloader reports the track as loaded or reports
                // an error.
                while (!TrackDownloader.GetInstance ().isTrackLoaded) {
                    if (TrackDownloader.GetInstance ().errorLoading) {
                        break;
                    }
                    yield return null;
                }

                if (!TrackDownloader.GetInstance ().errorLoading) {
                    track = new Track (trackname, TrackDownloader.GetInstance ().trackData);
                    if (track.LoadOnlineTrack ()) {
                        trackname = trackname.Replace ("_", " ");
                        // Saves the downloaded track locally before building the scene.
                        track.SaveOnlineTrack ();
                        RecreateScene ();
                    } else
                        Application.LoadLevel ("Settings");
                } else
                    Application.LoadLevel ("Settings");
            }
        } else { // No desenvolvimento é custom elso é real ou versão demo
            // Carrega de um arquivo na memoria do player no path consts.CustomTracksPath
            if (track.LoadCustomTrack ()) {
                // Custom tracks load only from a local file.
                RecreateScene ();
            } else {
                Application.LoadLevel ("Settings");
            }
        }
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset ()
    {

        // The camera goes back to its farthest z position.
        Camera.main.transform.position = new Vector3 (0f, 0f, GUISettingss.maxCamPosZ);
        // Objects tagged as track objects, birds, trees and start/end markers are destroyed, and
        // the skybox is cleared.
        GameObject[] trackObjs = GameObject.FindGameObjectsWithTag ("TrackObject");
        foreach (GameObject go in trackObjs)
            Destroy (go);

        GameObject[] objs = GameObject.FindGameObjectsWithTag ("Bird");
        foreach (GameObject go in objs)
            Destroy (go);

        objs = GameObject.FindGameObjectsWithTag ("Tree");
        foreach (GameObject go in objs)
            Destroy (go);

        RenderSettings.skybox = null;

        objs = GameObject.FindGameObjectsWithTag ("StartEnd");
        foreach (GameObject go in objs)
            Destroy (go);
        
        // Passes 1000 as the terrain index.
        terrControl.ActivateTerrain (1000);
        // Repeats the flag resets of Start, and also clears isTakingImage.
        GUISettingss.currentTotalWeight = 0;
        GUISettingss.isLineEdit = true;
        GUISettingss.lineEnded = false;
        GUISettingss.isObjectInstanced = false;
        GUISettingss.isSaving = false;
        GUISettingss.isLoading = false;
        GUISettingss.isLoadingFiles = false;
        GUISettingss.isTerrainLoaded = false;
        GUISettingss.isGhostByke = false;
        GUISettingss.currentTotalWeight = 0;
        GUISettingss.isPlayStarted = false;
        GUISettingss.isCameraReady = false;
        GUISettingss.isPilotCrashed = false;
        GUISettingss.isTakingImage = false;
        GUISettingss.isEndReached = false;
        GUISettingss.isPlayStarted = false;
        GUISettingss.isCameraReady = false;

        // The same bike and rider cleanup as RestartLevel, without moving the rider first.
        if (GameObject.Find ("Moto(Clone)") != null)
            Destroy (GameObject.Find ("Moto(Clone)"));

        if (GameObject.Find ("Moto_Static(Clone)") != null)
            Destroy (GameObject.Find ("Moto_Static(Clone)"));

        if (GameObject.Find ("Rider") != null)
            Destroy (GameObject.Find ("Rider"));
    }

    /// <summary>
    /// Sets the points.
    /// </summary>
    public IEnumerator SetPoints ()
    {
        
        // Requires at least one track point: the start goes to the first point and the end to the
        // last.
        GUISettingss.canPlay = true;
        startingPoint.position = GUISettingss.currentTrackPoints [0];
        // The checkpoint uses the same offset as a button restart in RestartLevel.
        GUISettingss.checkpoint = new Vector3 (startingPoint.position.x - 100, startingPoint.position.y + 2, 0);
        GUISettingss.checkpointR = Quaternion.identity;
        endPoint.position = GUISettingss.currentTrackPoints [GUISettingss.currentTrackPoints.Length - 1];
        // The bike is spawned at (5000, 5000, 5000) and then moved to the checkpoint.
        motoBike = Instantiate (bikes [(GUISettingss.pilot + (GUISettingss.bike * 4))], Vector3.one * 5000, GUISettingss.checkpointR) as GameObject;
        motoBike.transform.position = GUISettingss.checkpoint;
        Camera.main.transform.position = new Vector3 (0, 0, GUISettingss.maxCamPosZ);


        // Play starts a quarter second after the bike is placed.
        yield return new WaitForSeconds (0.25f);
        GUISettingss.isPlayStarted = true;
    }

    /// <summary>
    /// Merges the meshes.
    /// </summary>
    public void MergeMeshes ()
    {
        // Collects every mesh filter under the static parent; with none, nothing is created.
        Component[] filters = staticObjCollector.gameObject.GetComponentsInChildren (typeof(MeshFilter));
        if ((filters == null) || filters.Length == 0) {
            return;
        }

        // Splits the filters into four ranges of splitTime each, with the last range clamped. With
        // 10 filters, splitTime is 3 and the ranges are 0–3, 3–6, 6–9 and 9–10.
        int splitTime = filters.Length / 4 + 1;
        int i = 0;
        int max = splitTime;
        
        GameObject part;
        GameObject partPost;
        Array removeList = new Array ();
        Array selectedCubesList = new Array ();
        Array postsList = new Array ();
        CombineInstance c = new CombineInstance ();

        // Static parts use the terrain material; posts use a copy whose main and bump textures are
        // tiled ten times vertically.
        Material mat = (GameObject.Find ("Terrains").GetComponent (typeof(TerrainControl)) as TerrainControl).GetMaterial ();
        Material matPost = new Material (mat);
        matPost.mainTextureScale = new Vector2 (1, 10);
        matPost.SetTextureScale ("_BumpMap", new Vector2 (1, 10));
        
        CombineInstance[] combine = null;
        CombineInstance[] posts = null;

        // Each pass creates one static part and one post part, with the same name, and fills them
        // from the next range.
        for (int partCount = 0; partCount < 4; partCount++) { 
            part = new GameObject ("Part_" + partCount.ToString ());
            part.transform.parent = staticObjCollector;
            part.transform.localPosition = Vector3.zero;
            part.AddComponent (typeof(MeshFilter));
            part.AddComponent (typeof(MeshRenderer));
            part.renderer.material = mat;

            partPost = new GameObject ("Part_" + partCount.ToString ());
            partPost.transform.parent = staticPosts;
            partPost.transform.localPosition = Vector3.zero;
            partPost.AddComponent (typeof(MeshFilter));
            partPost.AddComponent (typeof(MeshRenderer));
            partPost.renderer.material = matPost;
            

            // i carries over from the previous pass. Mine, explosive, bus, car, rock and tire
            // obstacles, Column1 posts, and columns or anchors under mines or explosives are
            // skipped, so they keep their own renderer and filter.
            for (i = i; i < max; i++) {
                // Plataformas que ficam Dinamicas
                if (((filters [i].name == "Obstacle") && ((filters [i].transform.parent.name).Contains ("Mine") ||
                                                         (filters [i].transform.parent.name).Contains ("Explosive") ||
                                                         (filters [i].transform.parent.name).IndexOf ("Bus") != -1 ||
                                                         (filters [i].transform.parent.name).IndexOf ("Car") != -1 ||
                                                     (filters [i].transform.parent.name).IndexOf ("Rock") != -1 ||
                                                     (filters [i].transform.parent.name).IndexOf ("Tire") != -1
                                                     ))
                // Postes que ficam Dinamicos
                    || (filters [i].name == "Column1") ||
                    (filters [i].name == "Column" && ((filters [i].transform.parent.parent.parent.name).Contains ("Mine") ||
                                                     (filters [i].transform.parent.parent.parent.name).Contains ("Explosive"))) ||
                    (filters [i].name == "Anchor" && ((filters [i].transform.parent.name).Contains ("Mine") ||
                                                      (filters [i].transform.parent.name).Contains ("Explosive"))))
                    continue;
                
                // The shared mesh is taken with its world matrix, and the part sits at local zero.
                // The merged mesh lines up with the originals when staticObjCollector has an
                // identity world transform.
                c = new CombineInstance ();
                c.mesh = (filters [i] as MeshFilter).sharedMesh;
                c.transform = filters [i].transform.localToWorldMatrix;

                // Columns go into the post mesh, "CubeSelect" meshes go into neither mesh, and
                // every other mesh goes into the static part.
                if (filters [i].name == "Column")
                    postsList.Push (c);
                else if (filters [i].name != "CubeSelect")
                    removeList.Push (c);
                
                // The renderer is removed now; the filter is queued and destroyed after all parts
                // are built.
                Destroy (filters [i].renderer);
                selectedCubesList.Add(filters[i]);
            }

            combine = removeList.ToBuiltin (typeof(CombineInstance)) as CombineInstance[];
            (part.GetComponent (typeof(MeshFilter)) as MeshFilter).mesh = new Mesh ();
            (part.GetComponent (typeof(MeshFilter)) as MeshFilter).mesh.CombineMeshes (combine);

            posts = postsList.ToBuiltin (typeof(CombineInstance)) as CombineInstance[];
            (partPost.GetComponent (typeof(MeshFilter)) as MeshFilter).mesh = new Mesh ();
            (partPost.GetComponent (typeof(MeshFilter)) as MeshFilter).mesh.CombineMeshes (posts);
            
            // Moves the window forward by splitTime, clamped to the filter count.
            max += splitTime;
            if (max > filters.Length)
                max = filters.Length;
            
            // The lists are cleared so that each part combines only its own range.
            postsList.Clear ();
            removeList.Clear ();
        }

        staticPosts.parent = staticObjCollector;
        postsList.Clear ();
        postsList = null;
        removeList.Clear ();
        removeList = null;
        filters = null;


        posts = null;
        combine = null;

        // Removes the original filters whose meshes were merged or excluded.
        for (i = 0; i < selectedCubesList.length; i++)
            Destroy((selectedCubesList[i] as MeshFilter));

        selectedCubesList.Clear ();
        selectedCubesList = null;
        // Unloads assets that are no longer referenced after the merge.
        Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// Determines whether this instance is time beaten.
    /// </summary>
    /// <returns><c>true</c> if this instance is time beaten; otherwise, <c>false</c>.</returns>
    /// <param name="trackTime">If set to <c>true</c> track time.</param>
    public bool IsTimeBeaten (float trackTime)
    {
        // A tie does not count as beaten: the time must be strictly lower.
        return trackTime < track.bestTime;
    }

    /// <summary>
    /// Gets the best time.
    /// </summary>
    /// <returns>The best time.</returns>
    public float GetBestTime ()
    {
        return track.bestTime;
    }

    /// <summary>
    /// Updates the time.
    /// </summary>
    /// <param name="trackTime">Track time.</param>
    public void UpdateTime (float trackTime)
    {
        // Overwrites the best time unconditionally and saves it through the store that matches the
        // track type.
        track.bestTime = trackTime;
        if (GUISettingss.trackType == Track.ORIGINAL_TYPE) { 
            track.SaveTrack ();
        } else if (GUISettingss.trackType == Track.ONLINE_TYPE) {
            track.SaveOnlineTrack ();
        } else {
            track.SaveCustomTrack (); 
        }
    }

    /// <summary>
    /// Gets the index from name.
    /// </summary>
    public void GetIndexFromName ()
    {
        // Picks the name list that matches the track type.
        string[] list = null;
        if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
            list = GUISettingss.trackList;
        } else if (GUISettingss.trackType == Track.ONLINE_TYPE) {
            list = GUISettingss.onlineTrackList;
        } else {
            list = GUISettingss.customTrackList;
        }
        
        // The first exact match wins, and an unknown name leaves index 0; for an original track,
        // index 0 then loads firstTracks[0].
        GUISettingss.listIndex = 0;
        for (int i = 0; i < list.Length; i++) {
            if (list [i].Equals (GUISettingss.trackName)) {
                GUISettingss.listIndex = i;
                break;
            }
        }
    }

    public void Main ()
    {
    }
}
