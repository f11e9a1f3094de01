/*
 * Switches the scene between four terrain types, each built and cleared by its own component:
 * MountainChain, DesertDunes, MountainPath and WoodTrack, in that order in terrains.
 * ActivateTerrain deactivates all four, builds one and sets the matching skybox. It also respawns
 * the start and goal objects at the StartPoint and EndPoint markers and refills the birds. The
 * chosen index is kept in currentIndex, which ReloadTerrain and the getters use to pick entries
 * from the parallel per-terrain arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainControl : MonoBehaviour
{
    /// <summary>
    /// Deactivating all four first leaves at most one terrain built. On a WoodTrack that was never
    /// active, that same call runs its Init and adds the mesh components that ActivateTerrain
    /// needs.
    /// </summary>
    public virtual void ActivateTerrain(int index)
    {
        ((MountainChain)terrains[0].GetComponent(typeof(MountainChain))).DeactivateTerrain();
        ((DesertDunes)terrains[1].GetComponent(typeof(DesertDunes))).DeactivateTerrain();
        ((MountainPath)terrains[2].GetComponent(typeof(MountainPath))).DeactivateTerrain();
        ((WoodTrack)terrains[3].GetComponent(typeof(WoodTrack))).DeactivateTerrain();
        // Only on the Game scene's first activation does the stored selection replace the caller's
        // index, and only if it is in range; firstTime is cleared at the end even when nothing was
        // built.
        if (UnityEngine.Application.loadedLevelName == "Game")
        {
            if (GUISettingss.firstTime)
            {
                if (GUISettingss.selectedTerrain < terrains.Length)
                {
                    index = GUISettingss.selectedTerrain;
                }
            }
        }
        // An index at or past terrains.Length leaves every terrain deactivated and skips the
        // skybox, goals and birds, so currentIndex keeps its old value.
        if (index < terrains.Length)
        {
            GameObject[] trees = GameObject.FindGameObjectsWithTag("Tree");
            int i = 0;
            while (i < trees.Length)
            {
                UnityEngine.Object.Destroy(trees[i]);
                i++;
            }
            if (index == 0)
            {
                ((MountainChain)terrains[index].GetComponent(typeof(MountainChain))).ActivateTerrain();
            }
            else if (index == 1)
            {
                ((DesertDunes)terrains[index].GetComponent(typeof(DesertDunes))).ActivateTerrain();
            }
            else if (index == 2)
            {
                ((MountainPath)terrains[index].GetComponent(typeof(MountainPath))).ActivateTerrain();
            }
            else
            {
                ((WoodTrack)terrains[index].GetComponent(typeof(WoodTrack))).ActivateTerrain();
            }
            UnityEngine.RenderSettings.skybox = skyboxes[index];
            currentIndex = index;
            GameObject start = GameObject.Find("StartPoint");
            GameObject end = GameObject.Find("EndPoint");
            // The old goal objects are found by name before the new copies are renamed, so Find
            // cannot return a freshly spawned one.
            UnityEngine.Object.Destroy(GameObject.Find(startPointName));
            UnityEngine.Object.Destroy(GameObject.Find(endPointName));
            // The start goal is placed 100 units left of the StartPoint marker and the end goal
            // 100 units right of EndPoint. Both markers are hidden rather than destroyed, so the
            // next call can find them again.
            GameObject startPoint = (GameObject)UnityEngine.Object.Instantiate(starterPoint, start.transform.position, Quaternion.identity);
            startPoint.name = startPointName;
            start.renderer.enabled = false;
            startPoint.transform.position -= new Vector3(100, 0, 0);
            GameObject goalPoint = (GameObject)UnityEngine.Object.Instantiate(enderPoint, end.transform.position, Quaternion.identity);
            goalPoint.name = endPointName;
            goalPoint.transform.position += new Vector3(100, 0, 0);
            end.renderer.enabled = false;
            GameObject[] birdsObjs = GameObject.FindGameObjectsWithTag("Bird");
            int j = 0;
            while (j < birdsObjs.Length)
            {
                UnityEngine.Object.Destroy(birdsObjs[j]);
                j++;
            }
            if (!(GUISettingss.fastRender) && UnityEngine.Application.loadedLevelName == "Game")
            {
                // The int overload of Random.Range excludes its upper bound, so this spawns 5 to 9
                // birds, all from the prefab that matches the terrain.
                int n = UnityEngine.Random.Range(5, 10);
                for (int k = 0; k < n; k++)
                {
                    GameObject bird = (GameObject)UnityEngine.Object.Instantiate(birds[index], new Vector3(UnityEngine.Random.Range(-GUISettingss.birdLimitX * 0.8f, GUISettingss.birdLimitX * 0.8f), GUISettingss.birdLimitY * 1.5f, UnityEngine.Random.Range(-GUISettingss.birdLimitZ * 0.7f, GUISettingss.birdLimitZ * 3f)), Quaternion.identity);
                    // Only the first bird keeps its AudioSource, so a flock of up to nine plays a
                    // single sound.
                    if (k > 0)
                    {
                        AudioSource sSource = (AudioSource)bird.GetComponentInChildren(typeof(AudioSource));
                        UnityEngine.Object.Destroy(sSource);
                    }
                }
            }
        }
        GUISettingss.firstTime = false;
    }
    /// <summary>
    /// Rebuilds the current terrain in place and reapplies its skybox without touching trees, goals
    /// or birds. For WoodTrack this regenerates the track from the present
    /// GUISettingss.currentTrackPoints.
    /// </summary>
    public virtual void ReloadTerrain()
    {
        if (currentIndex == 0)
        {
            ((MountainChain)terrains[currentIndex].GetComponent(typeof(MountainChain))).DeactivateTerrain();
            ((MountainChain)terrains[currentIndex].GetComponent(typeof(MountainChain))).ActivateTerrain();
        }
        else if (currentIndex == 1)
        {
            ((DesertDunes)terrains[currentIndex].GetComponent(typeof(DesertDunes))).DeactivateTerrain();
            ((DesertDunes)terrains[currentIndex].GetComponent(typeof(DesertDunes))).ActivateTerrain();
        }
        else if (currentIndex == 2)
        {
            ((MountainPath)terrains[currentIndex].GetComponent(typeof(MountainPath))).DeactivateTerrain();
            ((MountainPath)terrains[currentIndex].GetComponent(typeof(MountainPath))).ActivateTerrain();
        }
        else
        {
            ((WoodTrack)terrains[currentIndex].GetComponent(typeof(WoodTrack))).DeactivateTerrain();
            ((WoodTrack)terrains[currentIndex].GetComponent(typeof(WoodTrack))).ActivateTerrain();
        }
        UnityEngine.RenderSettings.skybox = skyboxes[currentIndex];
    }
    public virtual Texture2D[] GetTerrainImages()
    {
        return imagesTerrain;
    }
    public virtual GameObject[] GetTerrainObjects()
    {
        return obstaclesTerrain;
    }
    /// <summary>
    /// currentIndex stays 0 until an ActivateTerrain call succeeds, so before that this method and
    /// GetObstacleSound return the first terrain's entries.
    /// </summary>
    public virtual Material GetMaterial()
    {
        return obstaclesMaterials[currentIndex];
    }
    public virtual int GetTerrainIndex()
    {
        return currentIndex;
    }
    public virtual AudioClip GetObstacleSound()
    {
        return obstacleSounds[currentIndex];
    }
    public GameObject starterPoint;

    public GameObject enderPoint;

    public GameObject[] terrains;

    public Transform lightPost;

    public float postHeight;

    public int numOfPosts;

    public Material[] skyboxes;

    public AudioClip[] obstacleSounds;

    public Texture2D[] imagesTerrain;

    public GameObject[] obstaclesTerrain;

    public Material[] obstaclesMaterials;

    public Material[] postMaterials;

    public GameObject[] birds;

    private int currentIndex;

    private string startPointName;

    private string endPointName;

    /// <summary>
    /// These names tag the spawned goal objects so that the next ActivateTerrain can find and
    /// destroy them.
    /// </summary>
    public TerrainControl()
    {
        startPointName = "StartGoal";
        endPointName = "EndGoal";
    }
}
