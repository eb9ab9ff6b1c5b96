/*
 * Holds a spawn transform, defaulting in Start to the object tagged SpawnPoint, and moves this
 * object to it on request.
 */
using UnityEngine;

public class RoomTraveller : MonoBehaviour
{
    [SerializeField]    
    private Transform currentSpawn;
    
    // Start is called before the first frame update
    void Start()
    {
        if (!currentSpawn) {
            currentSpawn = GameObject.FindGameObjectWithTag("SpawnPoint").transform;
        }    
    }

    public void SetSpawn(Transform spawn) { 
        currentSpawn = spawn;
    }

    public void GoToSpawn()
    {
        GoToSpawn(currentSpawn);
    }

    public void GoToSpawn(Transform spawn)
    {
        // Only x and y come from the spawn, so the object keeps its depth.
        transform.position = new Vector3(spawn.position.x, spawn.position.y, transform.position.z);
    }

    public void Respawn() { 
    }
}
