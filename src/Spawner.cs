/*
 * Registers itself with the SpawnGroup on its parent at Start. When picked, it instantiates the
 * group's EnemyObject at its own pose, links the enemy to the group and replays its animation.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	void Start () {

        transform.parent.GetComponent<SpawnGroup>().AttachedSpawners.Add(this);
	}

    // Update is called once per frame
    void Update () {

		
	}

    public void SpawnEnemy()
    {

        GameObject NewEnemy = Instantiate(transform.parent.GetComponent<SpawnGroup>().EnemyObject,
                                               transform.position,
                                               transform.rotation) as GameObject;
        NewEnemy.GetComponent<Enemy>().SpawnGroup = transform.parent.GetComponent<SpawnGroup>();
        animation.Rewind();
        animation.Play();
    }
}
