using UnityEngine;

public class KickParameters {
	public Collision collision;
	public Rigidbody kickElement;
}

public class EnemyBulletAbsorber : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "PlayerBullet") {
			// Passes the collision and this body to a RagdollElementHit handler on this object or
			// any ancestor.
			gameObject.SendMessageUpwards("RagdollElementHit", new KickParameters() { collision = collision, kickElement = rigidbody});
		}
	}
}
