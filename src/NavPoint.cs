using UnityEngine;

public class NavPoint : MonoBehaviour {

	// Use this for initialization
	void Start () {	

	}

	void Awake()
	{
		// Registers in Awake so the list is filled before NavManager.Start clears it.
		NavManager.AddNavPoint(this);		
	}
	
	// Update is called once per frame
	void Update () {		

		
	}
}
