/*
 * Spawns up to UnitsToBeSpawned enemies, at most one per spawnCooldown seconds and only while
 * SpawnCount is below MaxUnitAtOnce. It chooses among the Spawner children that registered
 * themselves in AttachedSpawners.
 */
using UnityEngine;
using System.Collections.Generic;




public class SpawnGroup : MonoBehaviour {

    public GameObject EnemyObject;
    public int UnitsToBeSpawned = 5;
    public int MaxUnitAtOnce = 2;
    public List<Spawner> AttachedSpawners = new List<Spawner>();

    public int SpawnCount;

    public float spawnCooldown = 3.0f;
    private float timer = 0;


private GameObject Player;

    void Start () {
	    Player = GameObject.FindGameObjectWithTag("Player");
	}
	

	void Update () {
        if (Player == null)
        {
            return;
        }
	    // The timer only resets after a spawn, so once the cap blocks spawning, a spawn happens on
	    // the first frame that room opens.
	    if (timer < spawnCooldown)
	    {
	        timer += Time.deltaTime;
            return;
	    }

       if (SpawnCount < MaxUnitAtOnce)
        {
            if (UnitsToBeSpawned > 0)
            {
                SpawnCount++;
                UnitsToBeSpawned--;
                // Sums the distances, so farther spawners are more likely to be picked.
                float distanceSum = 0;
                for (int i = 0; i < AttachedSpawners.Count; i++)
                {
                    distanceSum += Vector3.Distance(AttachedSpawners[i].transform.position, Player.transform.position);
                }

                float decidingValue = Random.value * distanceSum;
            int spawnerId = 0;
                distanceSum = 0;
                while (distanceSum < decidingValue)
                {
                    distanceSum += Vector3.Distance(AttachedSpawners[spawnerId].transform.position, Player.transform.position);
                    spawnerId++;

                }
               
                // Example: with distances 2 and 6 and a decidingValue of 5, the loop stops with
                // spawnerId 2, so index 1 spawns. If decidingValue is 0 the loop never runs, and
                // Max keeps the index at 0.
                AttachedSpawners[Mathf.Max(spawnerId - 1, 0)].SpawnEnemy();
                timer = 0;
            }
        }
	}
}
