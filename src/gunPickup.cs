using UnityEngine;

public class gunPickup : MonoBehaviour {

	public gunPickup ()
	{

	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	/// <summary>
	/// Not a Unity message name, so the engine never calls this.
	/// </summary>
	void OnColli(Collider collision)
	{
		Debug.Log (collision.name);
		if(collision.gameObject.name == "PlayerPickupZone")
		{
			GlowHitter.Hit();
			Debug.Log ("Hey, i found a gun!");
			collider.enabled = false;
			Destroy (transform.parent.gameObject);
		}
	}
}
