using UnityEngine;

/// <summary>
/// Spawns the saved level at start and the next one at each finish, replacing the one before.
/// </summary>
public class LevelScript : MonoBehaviour
{
    public GameObject[] levels;
    GameObject spawnedLevel;

    void Start()
    {
        spawnObj(PlayerPrefs.GetInt("currentlevel"));
    }

    public void spawnObj(int level)
    {
        if (spawnedLevel)
        {
            Destroy(spawnedLevel);
        }
        spawnedLevel = Instantiate(levels[level % levels.Length], transform.position, Quaternion.identity);
    }
}
