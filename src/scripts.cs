using UnityEngine;

public class scripts : MonoBehaviour {
	
	public scripts()
	{
		
	}

	public static bool unlocked = false;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void unlock()
	{
		unlocked = true;
	}

	/// <summary>
	/// Returns true while the flag is still locked.
	/// </summary>
	public static bool isLocked()
	{
		return !unlocked;
	}
}
