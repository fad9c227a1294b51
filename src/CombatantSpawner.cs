/*
 * Instantiates the blue and red prefabs at the arena's two start positions with no rotation; arena
 * must be assigned first.
 */
using UnityEngine;

public class CombatantSpawner : MonoBehaviour {

    public Arena arena;

    public void Spawn(GameObject bluePrefab, GameObject redPrefab) {
        Instantiate(bluePrefab, arena.startPosition_blue.position, Quaternion.identity);
        Instantiate(redPrefab, arena.startPosition_red.position, Quaternion.identity);
    }
}
