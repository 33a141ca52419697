using UnityEngine;

public class BulletTrailEnemy : BulletTrail {
	
	public Enemy enemy;
	
	// Use this for initialization
	void Start () {
		// Not parented here; UpdateBullet places the trail each frame. This Update skips the base
		// collider toggle.
		trail = Instantiate(Resources.Load("Prefabs/BulletTrail"), new Vector3(transform.position.x,transform.position.y-0.01f, transform.position.z), transform.rotation) as GameObject;
		
		inFlight = true;
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBullet ();
	}
}
