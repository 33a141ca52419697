using UnityEngine;

public class NavPoint : MonoBehaviour {

	// Use this for initialization
	void Start () {	

	}

	void Awake()
	{
		// Registers in Awake, after NavManager.Awake has cleared the list.
		NavManager.AddNavPoint(this);		
	}
	
	// Update is called once per frame
	void Update () {		

		
	}
}
