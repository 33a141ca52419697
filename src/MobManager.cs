/*
 * Keeps a static list of registered guards, which Enemy.Awake fills. Enemy.Kill raises EnemyKilled
 * and calls NotifyNearby; NotifyNearby and AlertEnemies send any idle or wandering guard in range
 * to RunToPoint, toward the player or a given point.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MobManager : MonoBehaviour
{    
    public static List<Enemy> Enemies = new List<Enemy>(); // track all enemies in level
	public static float HearingRange = 50;
    public static event Action<Enemy> EnemyKilled;
    // Use this for initialization
    void Awake()
    {
        // Cleared in Awake, before the level's guards register in theirs (this object comes first
        // in a level), because the list is static and otherwise keeps guards from the previous scene.
        Enemies.Clear();
        print("Enemies Clear");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static bool TheyAreAllDead
    {
        get
        {
            // An empty list gives false; a guard counts as dead once its Health is 0 or below.
            return (Enemies.Count > 0 && !Enemies.Exists(e => e.Health > 0));
        }
    }
    

    public static void AddEnemy(Enemy aNew)
    {
        Enemies.Add(aNew);
        print(aNew.ToString());
    }

    public static void KillEnemy(Enemy aKilled)
    {
        // No event is raised when nothing has subscribed.
        if (EnemyKilled != null)
            EnemyKilled(aKilled);
    }

	public static void NotifyNearby(Enemy aCaller)
	{		
		foreach(Enemy enemy in Enemies)
		{
			// Killed guards are destroyed but stay in the list; Unity reports them as null, so
			// they are skipped.
			if (enemy == null || enemy == aCaller)
				continue;
			if(Vector3.Distance(aCaller.transform.position, enemy.transform.position) < HearingRange)
			{
				// Guards already attacking or running keep their current orders.
				if (enemy.CurrentState == Enemy.AiState.Wander || enemy.CurrentState == Enemy.AiState.Idle)
				{
					enemy.SetAiState(Enemy.AiState.RunToPoint);
					Vector3 destination = aCaller.Player.transform.position;
					// Half go to the player's position shifted up to 1.4 m sideways, half to the
					// nav point closest to themselves.
					if (UnityEngine.Random.value < 0.5f)
					{
						Vector3 randomUnitSphere = UnityEngine.Random.onUnitSphere;
						destination.x += randomUnitSphere.x * 1.4f;
						destination.z += randomUnitSphere.z * 1.4f;
					}
					else
					{
						destination = NavManager.GetClosestNavPoint(enemy.transform.position);
					}
					enemy.SetDestination(destination);
				}
			}
		}
	}

	public static void AlertEnemies(Vector3 aPosition, float aRange)
	{
		foreach(Enemy enemy in Enemies)
		{
			if (enemy == null)
				continue;
			if(Vector3.Distance(aPosition, enemy.transform.position) < aRange)
			{
				if (enemy.CurrentState == Enemy.AiState.Wander || enemy.CurrentState == Enemy.AiState.Idle)
				{
					enemy.SetAiState(Enemy.AiState.RunToPoint);
					Vector3 destination = aPosition;
					if (UnityEngine.Random.value < 0.5f)
					{
						Vector3 randomUnitSphere = UnityEngine.Random.onUnitSphere;
						destination.x += randomUnitSphere.x * 1.4f;
						destination.z += randomUnitSphere.z * 1.4f;
					}
					else
					{
						// Unlike NotifyNearby, the fallback is the nav point nearest the alert
						// position, not nearest the guard.
						destination = NavManager.GetClosestNavPoint(aPosition);
					}
					enemy.SetDestination(destination);
				}
			}
		}
	}
}
