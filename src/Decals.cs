/*
 * Spawns an impact effect and a decal where a bullet tagged PlayerBullet or EnemyBullet hits the
 * object carrying this script. OnCollisionEnter takes the first contact and passes its point and
 * normal to SpawnDecal.
 */
using UnityEngine;

public class Decals : MonoBehaviour {
    private GameObject ParticlesPrefab, WallDecalPrefab;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag == "PlayerBullet" || collision.gameObject.tag == "EnemyBullet") {
            ContactPoint contact = collision.contacts[0];
            SpawnDecal(contact.point, contact.normal);
        }
    }

    public void SpawnDecal(Vector3 point, Vector3 normal) {
        // Prefabs are loaded on first use and cached.
        if(ParticlesPrefab == null) {
            ParticlesPrefab = Resources.Load("Prefabs/WallParticles") as GameObject;
            WallDecalPrefab = Resources.Load("Prefabs/WallDecal") as GameObject;
        }

        // The rotation maps the prefab's down axis onto the normal; particles sit 0.01 and the
        // decal 0.03 units against the normal, and they are removed after 5 and 15 seconds.
        Quaternion rot = Quaternion.FromToRotation(Vector3.down, normal);
        var particles = Instantiate(ParticlesPrefab, point - normal * 0.01f, rot) as GameObject;
        Destroy(particles, 5f);
      
        // An object named Glass gets particles but no decal.
        if(gameObject.name != "Glass") {
            var decal = Instantiate(WallDecalPrefab, point - normal * 0.03f, rot * Quaternion.Euler(new Vector3(90f, 90f, 0f))) as GameObject;
            Destroy(decal, 15f);
        }
    }
}
