/*
 * Spawns one ringer or passer prefab after a random interval, at one of two spawn points chosen at
 * random. The timer runs in FixedUpdate and resets only after a spawn happens.
 */
using UnityEngine;

public class peopleSpawn : MonoBehaviour
{
    public GameObject spawnerR;
    public GameObject spawnerL;
    public GameObject ringer;
    public GameObject passer;
    public float maxTime = 20f;
    public float minTime = 5f;
    private float time;
    private float spawnTime;

    // Start is called before the first frame update
    void Start()
    {
        SetRandomTime();
        time = 0f;
    }

    void SetRandomTime()
    {
        spawnTime = Random.Range(minTime, maxTime);
        Debug.Log("Next object spawn in " + spawnTime + " seconds.");
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        time += Time.deltaTime;
        if (time >= spawnTime)
        {
            // Looks up objects by these clone names, so a spawn waits while one remains; the timer
            // keeps growing meanwhile and the spawn fires as soon as none is found.
            if(!GameObject.Find("passer(Clone)") && !GameObject.Find("ringer(Clone)")){
                Spawn();
                SetRandomTime();
                time = 0f;
            }
            
        }

        
    }
    void Spawn()
    {
        GameObject aux=passer;
        // Integer Range(1, 3) yields 1 or 2, an even pick between ringer and passer.
        switch (Random.Range(1, 3)){
            case 1:
                aux= ringer;
            break;
             case 2:
                aux= passer;
            break;
        }
        switch (Random.Range(1, 3)){
            case 1:
                Instantiate(aux, spawnerR.transform.position, spawnerR.transform.rotation);
            break;
            case 2:
                Instantiate(aux, spawnerL.transform.position, spawnerL.transform.rotation);
            break;
        }
        
    }
    
}
