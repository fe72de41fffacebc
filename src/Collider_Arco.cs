/*
 * When the player enters this trigger, it disables the trigger, spawns an obstacle 40 to 60 units
 * further along Z, and destroys the linked obstacle one second later.
 */
using UnityEngine;

public class Collider_Arco : MonoBehaviour
{
    public GameObject obstaculo;
    public GameObject prefabObstaculo;
    
    private void Start() {
        GetComponent<BoxCollider>().enabled = true;
        prefabObstaculo.name = "Obstaculo";
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            // Disabling first stops a repeat entry from spawning again.
            GetComponent<BoxCollider>().enabled = false;
        
            float obsZSpawnRange = Random.Range(transform.position.z + 40, transform.position.z + 60);
            Vector3 spawnPosition = new Vector3(0, 0, obsZSpawnRange);
            Instantiate(prefabObstaculo, spawnPosition, prefabObstaculo.transform.rotation);
        
            Destroy(obstaculo, 1);
        
        }
    }
    
}
