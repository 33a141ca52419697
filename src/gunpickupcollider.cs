/*
 * Follows its parent each frame. While a Player-tagged collider stays inside, it asks that
 * player's shootBullets.PickupGun: on true it destroys the parent pickup, otherwise it asks again
 * on later physics steps.
 */
using UnityEngine;

public class gunpickupcollider : MonoBehaviour {

	public GameObject player;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = transform.parent.position;
	}


	void OnTriggerStay(Collider collision)
	{
        if (collision.tag == "Player")
        {
            if (player == null)
            {
                player = collision.gameObject;
            }
            if (player.GetComponent<shootBullets>().PickupGun())
            {
                Debug.Log("podniosl");
                Destroy(this.transform.parent.gameObject);
            }
            else 
            {
                Debug.Log("nie chce");
            }
        }
	}
}
