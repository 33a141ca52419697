using UnityEngine;

/// <summary>
/// Static kill counter shared by all scenes; it persists across level reloads until ResetKills.
/// </summary>
public class counter : MonoBehaviour {

	public counter()
	{
		
	}
	public static int counterOfKills = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
			
	}

	public static void AddKill()
	{
		counterOfKills++;
	}

	public static int HowManyKills()
	{
		return counterOfKills;
	}
	
	public static void ResetKills()
	{
		counterOfKills = 0;
	}
}
