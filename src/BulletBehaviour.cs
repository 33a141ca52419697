using System.Collections;
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
	public BulletBehaviour ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	//Destroys the game object in a certain amount of time
	void Awake()
	{
		// Every bullet destroys itself one second after Awake, whether or not it hit anything.
		StartCoroutine (Kill (1));
	}
	
	IEnumerator Kill (float aTime)
		{
			yield return new WaitForSeconds (aTime);
			Destroy (gameObject);
		}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void Fire(Vector3 aOrigin, Vector3 aDestination)
	{
		
	}
}
