/*
 * Attaches a trail object to a bullet, sizes it by the distance flown, then shrinks and removes it
 * after the bullet hits something. Awake records the launch point, Start spawns the trail as a
 * child, and each Update runs UpdateBullet; OnCollisionEnter clears inFlight, which switches
 * UpdateBullet from sizing to shrinking.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour {
	
	protected GameObject trail;
	protected Vector3 lastVelocity;
	protected bool inFlight;
	
	public Vector3 originPoint;
	public float milage; //how far the bullet has travelled
	
	public float creationTime = 0;
	public bool colliderReset;
	
	// Use this for initialization
	void Start () {
		trail = Instantiate(Resources.Load("Prefabs/BulletTrail"), transform.position, transform.rotation) as GameObject;
		trail.transform.parent = transform;
		
		inFlight = true;
		creationTime = Time.time;
	}
	
	void Awake(){
		originPoint = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBullet ();
		
		// creationTime is set in Start; from 0.5 to 0.55 seconds after it the collider is off,
		// then it is switched on once and left alone because colliderReset is set.
		if (!colliderReset && Time.time - creationTime > .5f)
			collider.enabled = false;
		
		if (!colliderReset && Time.time - creationTime > .55f) {
			collider.enabled = true;
			colliderReset = true;
		}
	}
	
	
		
	void OnCollisionEnter(Collision collision){
		inFlight = false;
		
		
		var vRenderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in vRenderers) {
			renderer.enabled = false;
		}
		var vColliders = GetComponentsInChildren<Collider>();
		foreach (Collider col in vColliders) {
			col.enabled = false;
		}
		
		Destroy (gameObject, 1);
	}
	
	protected void UpdateBullet(){
		if (trail != null) {
			if(inFlight){
				trail.transform.position = new Vector3(transform.position.x, transform.position.y-0.01f, transform.position.z);
				milage = Vector3.Distance(transform.position, originPoint);
					
				// Within 2.4 units of the origin the trail scales with distance, e.g. 1.2 units
				// gives 0.5; beyond that it stays full size.
				if(Vector3.Distance(transform.position, originPoint) < 2.4f){
					trail.transform.localScale = Vector3.one*Vector3.Distance(transform.position, originPoint)/2.4f;
				} else {
					trail.transform.localScale = Vector3.one;
				}
			} else {
				if(trail.transform.localScale.z > 0){
					// x and y lose 8 per second, z loses 4 per second plus twice its own size per
					// second; the trail is destroyed once z is no longer positive.
					trail.transform.localScale -= new Vector3(Time.deltaTime*8,Time.deltaTime*8,trail.transform.localScale.z*2*Time.deltaTime + Time.deltaTime*4);
				} else {
					Destroy(trail);
				}
			}
		}
	}	
}
